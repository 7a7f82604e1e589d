namespace TTB.Business
{
    /// <summary>
    /// A row of player_investment_pattern as PlayerInvestmentPatternDao maps it.
    /// </summary>
    public class PlayerInvestmentPattern
    {
        public int PlayerInvestmentPatternId { get; set; }
        public int InvestmentId { get; set; }
        public int Pattern { get; set; }
        public float Accuracy { get; set; }
        public int ChangePriceBound { get; set; }
        public int Count { get; set; }
    }
}
