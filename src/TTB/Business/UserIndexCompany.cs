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
        /// The company's catalogue row; UserService sets it at load.
        /// </summary>
        public IndexCompany IndexCompany { get; set; }

        /// <summary>
        /// The row of CurrentIndexRecommendationId, or null; UserService sets it with the id.
        /// </summary>
        public IndexRecommendationConfig CurrentIndexRecommendation { get; set; }

        /// <summary>
        /// Whether the result price went the way of the lots bought: at or above the target for
        /// "High" lots, at or below it for "Low" lots.
        /// </summary>
        public bool IsWin
        {
            get
            {
                if (CurrentIndexRecommendation == null)
                {
                    return false;
                }
                long target = CurrentIndexRecommendation.TargetIndexPrice;
                if (OwnedLotType == "High")
                {
                    return ResultIndexPrice >= target;
                }
                return OwnedLotType == "Low" && ResultIndexPrice <= target;
            }
        }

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
