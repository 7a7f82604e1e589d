namespace TTB.Business
{
    /// <summary>
    /// A row of user_trader_investment as Dao maps it.
    /// </summary>
    public class UserTraderInvestment
    {
        public int UserTraderInvestmentId { get; set; }
        public int TraderInvestmentId { get; set; }
        public int Spot { get; set; }
        public int LotCount { get; set; }
        public int TraderInvestmentConfigId { get; set; }
        public float BuyPrice { get; set; }
        public float TargetPrice { get; set; }
        public float TargetPercentage { get; set; }
        public float SellPrice { get; set; }
        public float SellPercentage { get; set; }
        public string ActionType { get; set; }
        public int RemainTime { get; set; }
        public int WorldMapId { get; set; }
        public int InvestmentType { get; set; }
        public float Debit { get; set; }

        /// <summary>
        /// The investment's catalogue row, or null on an empty spot; UserService sets it.
        /// </summary>
        public TraderInvestment TraderInvestment { get; set; }

        /// <summary>
        /// The config row the offer was made with, or null; UserService sets it.
        /// </summary>
        public TraderInvestmentConfig TraderInvestmentConfig { get; set; }

        /// <summary>
        /// True while the investment's panel is open: the holding countdown waits.
        /// </summary>
        public bool Paused { get; set; }

        /// <summary>
        /// Game time of the last once-a-second update; not stored.
        /// </summary>
        public float LastUpdateTime { get; set; }

        /// <summary>
        /// The price of all lots at BuyPrice (LotCount lots of TraderInvestment.Lot units); on the
        /// later maps, whose offers hold the whole stake in the price, BuyPrice itself.
        /// </summary>
        public long TotalBuyPrice
        {
            get { return TotalPrice(BuyPrice); }
        }

        /// <summary>
        /// The price of all lots at SellPrice.
        /// </summary>
        public long TotalSellPrice
        {
            get { return TotalPrice(SellPrice); }
        }

        /// <summary>
        /// Empties the spot: no investment, no offer, action "None". Spot and WorldMapId stay.
        /// </summary>
        public void Reset()
        {
            TraderInvestmentId = 0;
            TraderInvestment = null;
            TraderInvestmentConfigId = 0;
            TraderInvestmentConfig = null;
            LotCount = 0;
            BuyPrice = 0;
            TargetPrice = 0;
            TargetPercentage = 0;
            SellPrice = 0;
            SellPercentage = 0;
            ActionType = "None";
            RemainTime = 0;
            InvestmentType = 0;
            Debit = 0;
        }

        private long TotalPrice(float price)
        {
            if (WorldMapId != 1)
            {
                return (long)price;
            }
            int lot = TraderInvestment != null ? TraderInvestment.Lot : 0;
            return (long)(price * LotCount * lot);
        }

        /// <summary>
        /// The price of all lots at TargetPrice.
        /// </summary>
        public long TotalTargetPrice
        {
            get { return TotalPrice(TargetPrice); }
        }
    }
}
