namespace TTB.Business
{
    /// <summary>
    /// A row of user_investment_record as UserInvestmentRecordDao maps it.
    /// </summary>
    public class UserInvestmentRecord
    {
        public int UserInvestmentRecordId { get; set; }
        public string InvestmentType { get; set; }
        public int SellCount { get; set; }
    }
}
