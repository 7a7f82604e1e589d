namespace TTB.Business
{
    /// <summary>
    /// Item kinds as event_gacha.item_type names them, for IsEventItem.
    /// </summary>
    public class Item
    {
        public const string TRADER = "Trader";
    }
}
