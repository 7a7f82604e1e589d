namespace TTB.Business
{
    /// <summary>
    /// A row of user_news_record as UserNewsRecordDao maps it.
    /// </summary>
    public class UserNewsRecord
    {
        public int UserNewsRecordId { get; set; }
        public int NewsId { get; set; }
        public float PublishGameTime { get; set; }
        public int TraderId { get; set; }
        public int InvestmentId { get; set; }
        public long InvestmentAmount { get; set; }
        public int DecorationId { get; set; }
        public long IndexPrice { get; set; }
        public int IndexPredictPoint { get; set; }
        public long CurrentIndexPrice { get; set; }
    }
}
