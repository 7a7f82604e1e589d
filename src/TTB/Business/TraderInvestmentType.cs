namespace TTB.Business
{
    /// <summary>
    /// The kinds of trader investment, stored as user_trader_investment.investment_type; a
    /// marginal one is made with borrowed money.
    /// </summary>
    public enum TraderInvestmentType
    {
        Normal,
        Marginal
    }
}
