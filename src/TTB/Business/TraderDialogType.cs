namespace TTB.Business
{
    /// <summary>
    /// What a trader says: when recommending a buy, or selling at a profit or a loss.
    /// </summary>
    public static class TraderDialogType
    {
        public const string Buy = "Buy";
        public const string SellProfit = "SellProfit";
        public const string SellLoss = "SellLoss";

        /// <summary>
        /// The translation key of a trader's line, e.g. "TraderDialogBuy101".
        /// </summary>
        public static string GetDialogKey(int traderId, string dialogType)
        {
            return string.Format("TraderDialog{0}{1}", dialogType, traderId);
        }
    }
}
