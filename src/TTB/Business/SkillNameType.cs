namespace TTB.Business
{
    /// <summary>
    /// Player skills by name; the value is the skill id.
    /// </summary>
    public enum SkillNameType
    {
        MaxBuffAmount = 105
    }
}
