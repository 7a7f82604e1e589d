namespace TTB.Business
{
    /// <summary>
    /// A row of user_index_company as UserIndexCompanyDao maps it.
    /// </summary>
    public class UserIndexCompany
    {
        public int IndexCompanyId { get; set; }
        public bool IsUnlocked { get; set; }
        public int CurrentIndexRecommendationId { get; set; }
        public int OwnedLots { get; set; }
        public string OwnedLotType { get; set; }
        public int RemainRefreshCount { get; set; }
        public long ResultIndexPrice { get; set; }
        public bool IsClaimed { get; set; }
        public string State { get; set; }
        public int CooldownRemainTime { get; set; }
        public long BuyPrice { get; set; }

        /// <summary>
        /// The last ten index prices, slot 0 first; stored as ten columns of the row.
        /// </summary>
        private readonly long[] _recordedIndexPrices = new long[10];

        public long GetRecordedIndexPrice(int index)
        {
            return _recordedIndexPrices[index];
        }

        public void SetRecordedIndexPrice(int index, long price)
        {
            _recordedIndexPrices[index] = price;
        }
    }
}
