namespace TTB.Business
{
    /// <summary>
    /// The AnimationInfo.Detail names inside a part: one sprite layer each, as PlayerAnimator
    /// and ImageCharaterAnimator draw them.
    /// </summary>
    public static class AnimationLayerType
    {
        public const string Head = "head";
        public const string Body = "body";
        public const string Accessory = "accessory";
        public const string Background = "bg";
    }
}
