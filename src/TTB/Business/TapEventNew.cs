namespace TTB.Business
{
    /// <summary>
    /// A row of tap_event_new as TapEventNewDao maps it.
    /// </summary>
    public class TapEventNew
    {
        public int TapEventNewId { get; set; }
        public int CoinTapRequirement { get; set; }
        public int MaxJumpBound { get; set; }
        public int MinRandCooldownTime { get; set; }
        public float MaxRandCoolDownTime { get; set; }
    }
}
