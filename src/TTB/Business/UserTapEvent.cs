namespace TTB.Business
{
    /// <summary>
    /// A row of user_tap_event as UserTapEventDao maps it.
    /// </summary>
    public class UserTapEvent
    {
        public int UserTapEventId { get; set; }
        public int Sequence { get; set; }
        public long Amount { get; set; }
        public long RequireAmount { get; set; }
        public string ActionType { get; set; }
        public int ActionRemainTime { get; set; }
        public bool NeedReset { get; set; }
        public int WorldMapId { get; set; }
    }
}
