namespace TTB.Business
{
    /// <summary>
    /// The values of user_buff.buff_type that the views look for.
    /// </summary>
    public static class UserBuffType
    {
        public const string GemRecoverReduce = "GemRecoverReduce";
    }
}
