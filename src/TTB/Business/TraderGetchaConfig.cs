namespace TTB.Business
{
    /// <summary>
    /// A row of trader_getcha_config as TraderGetchaConfigDao maps it.
    /// </summary>
    public class TraderGetchaConfig
    {
        public int TraderGetchaConfigId { get; set; }
        public int CoinGetchaCount { get; set; }
        public long TraderGetchaCoin { get; set; }
        public int WorldMapId { get; set; }
    }
}
