namespace TTB.Business
{
    /// <summary>
    /// A row of trader_dialog as TraderDialogDao maps it.
    /// </summary>
    public class TraderDialog
    {
        public int TraderDialogId { get; set; }
        public int TraderId { get; set; }
        public string TraderDialogType { get; set; }
        public string Dialog { get; set; }
    }
}
