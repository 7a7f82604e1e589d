namespace TTB.Business
{
    /// <summary>
    /// Currency names as the trader gacha passes them to EarnCurrency and compares them; the
    /// values are the currency_type strings of the data, the same as CurrencyType's.
    /// </summary>
    public class Currency
    {
        public const string COIN = CurrencyType.Coin;
        public const string GEM = CurrencyType.Gem;
        public const string LEARNING = CurrencyType.Learning;
    }
}
