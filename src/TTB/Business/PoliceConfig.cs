/*
 * A plain property bag for one police_config row. It holds min and max pairs for police counts,
 * the coin portion of a bribe and its chance of success, plus the jail time for an arrest and for
 * a failed bribe.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of police_config as PoliceConfigDao maps it.
    /// </summary>
    public class PoliceConfig
    {
        public int PoliceConfigId { get; set; }
        public int TraderCount { get; set; }
        public int PoliceStandbyCount { get; set; }
        public int PoliceActiveMinCount { get; set; }
        public int PoliceActiveMaxCount { get; set; }
        public int PoliceLeaveMinCount { get; set; }
        public int PoliceLeaveMaxCount { get; set; }
        public float BriberyMinCoinPortion { get; set; }
        public float BriberyMaxCoinPortion { get; set; }
        public float BriberyMinSuccessChance { get; set; }
        public float BriberyMaxSuccessChance { get; set; }
        public int JailTime { get; set; }
        public int FailBriberyJailTime { get; set; }
    }
}
