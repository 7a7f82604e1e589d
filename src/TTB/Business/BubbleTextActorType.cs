namespace TTB.Business
{
    /// <summary>
    /// Who says a bubble text, as bubble_text's character type names them.
    /// </summary>
    public static class BubbleTextActorType
    {
        public const string Trader = "Trader";
        public const string Investor = "Investor";
    }
}
