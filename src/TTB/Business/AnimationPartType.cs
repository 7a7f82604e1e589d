namespace TTB.Business
{
    /// <summary>
    /// The AnimationInfo.Info names of a player animation: its parts, whose layers are swapped
    /// by what the player wears (PlayerAnimator reads the "body" info).
    /// </summary>
    public static class AnimationPartType
    {
        public const string Body = "body";
    }
}
