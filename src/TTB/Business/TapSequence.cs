namespace TTB.Business
{
    /// <summary>
    /// A row of tap_sequence as TapSequenceDao maps it.
    /// </summary>
    public class TapSequence
    {
        public int TapSequenceId { get; set; }
        public int Sequence { get; set; }
        public int GemMinTapCount { get; set; }
        public int GemMaxTapCount { get; set; }
        public int TokenMinTapCount { get; set; }
        public int TokenMaxTapCount { get; set; }
        public int GemRewardAmount { get; set; }
        public int TokenRewardAmount { get; set; }
    }
}
