namespace TTB.Business
{
    /// <summary>
    /// A row of trader_getcha as TraderGetchaDao maps it.
    /// </summary>
    public class TraderGetcha
    {
        public int TraderGetchaId { get; set; }
        public string CurrencyType { get; set; }
        public int TraderRank { get; set; }
        public float Chance { get; set; }
    }
}
