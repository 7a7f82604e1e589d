namespace TTB.Business
{
    /// <summary>
    /// A row of trader_upgrade as TraderUpgradeDao maps it.
    /// </summary>
    public class TraderUpgrade
    {
        public int TraderUpgradeId { get; set; }
        public int TraderRank { get; set; }
        public int Level { get; set; }
        public int EarnCoin { get; set; }
        public float Accuracy { get; set; }
        public string UpgradeCurrencyType { get; set; }
        public long UpgradeCurrencyCost { get; set; }
        public int WorldMapId { get; set; }
    }
}
