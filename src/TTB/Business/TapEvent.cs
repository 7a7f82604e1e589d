/*
 * A plain property bag for one tap_event row: coin multipliers, three pairs of cooldown portion
 * and cooldown multiplier, and a cooldown time.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of tap_event as TapEventDao maps it.
    /// </summary>
    public class TapEvent
    {
        public int TapEventId { get; set; }
        public int Sequence { get; set; }
        public int CoinTapMultiplier { get; set; }
        public int TraderEarnCoinMultiplier { get; set; }
        public float CooldownPortion1 { get; set; }
        public float CooldownMultiplier1 { get; set; }
        public float CooldownPortion2 { get; set; }
        public float CooldownMultiplier2 { get; set; }
        public float CooldownPortion3 { get; set; }
        public float CooldownMultiplier3 { get; set; }
        public int CoolDownTime { get; set; }
    }
}
