namespace TTB.Business
{
    /// <summary>
    /// A row of user_lend_record as UserLendRecordDao maps it.
    /// </summary>
    public class UserLendRecord
    {
        /// <summary>
        /// Stored as its integer value.
        /// </summary>
        public enum LendRecordState
        {
            Lock,
            WaitForNextLender,
            WaitForAccept,
            Collecting,
            Result
        }

        public int LenderClassType { get; set; }
        public LendRecordState State { get; set; }
        public float CoolDown { get; set; }
        public long CollectAmount { get; set; }
        public long CollectedAmount { get; set; }
        public float NextCollectTime { get; set; }
        public int LenderId { get; set; }
        public int TargetInterest { get; set; }
        public float LastUpdate { get; set; }
        public long LendAmount { get; set; }
        public string LendCurrency { get; set; }
        public int PeriodCount { get; set; }
        public int InterestReturnPeriod { get; set; }
        public float DefaultRate { get; set; }
        public bool ResultFail { get; set; }
        public float ReturnPeriodReduceRate { get; set; }
        public int ExtraInterestRate { get; set; }
    }
}
