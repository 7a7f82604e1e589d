namespace TTB.Business
{
    /// <summary>
    /// A row of npc_text as NpcTextDao maps it.
    /// </summary>
    public class NpcText
    {
        public int NpcTextId { get; set; }
        public int TraderId { get; set; }
        public string NpcTextType { get; set; }
        public string Text { get; set; }
    }
}
