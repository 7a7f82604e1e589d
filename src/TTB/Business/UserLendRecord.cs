using System.Collections.Generic;
using System.Linq;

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

        /// <summary>
        /// Lender ids of this class and their display chances, filled by AddLenderChance.
        /// </summary>
        private readonly List<KeyValuePair<int, float>> _lenderChances = new List<KeyValuePair<int, float>>();

        /// <summary>
        /// The unlock row of this lender class; UserService sets it at load.
        /// </summary>
        public LenderClassTypeUnlock LenderClassTypeUnlock { get; set; }

        public bool IsLocked
        {
            get { return State == LendRecordState.Lock; }
        }

        /// <summary>
        /// Interest paid at each collection: (TargetInterest + ExtraInterestRate) percent of
        /// LendAmount.
        /// </summary>
        public long Interest
        {
            get { return (long)(LendAmount * (TargetInterest + ExtraInterestRate) / 100f); }
        }

        /// <summary>
        /// The whole lend: PeriodCount collections, one every collection interval.
        /// </summary>
        public float TotalPeriod
        {
            get { return PeriodCount * CollectionInterval(); }
        }

        /// <summary>
        /// Sets the time to the next collection: a full interval when restart is true, otherwise
        /// the interval is added to what is left, so an overshoot carries over.
        /// </summary>
        public void UpdateNextCollectionTime(bool restart)
        {
            NextCollectTime = restart ? CollectionInterval() : NextCollectTime + CollectionInterval();
        }

        public void AddLenderChance(int lenderId, float chance)
        {
            _lenderChances.Add(new KeyValuePair<int, float>(lenderId, chance));
        }

        /// <summary>
        /// A lender id picked with the weights given to AddLenderChance; 0 when none was added.
        /// </summary>
        public int GetRandomLender()
        {
            float value = UnityEngine.Random.value * _lenderChances.Sum(x => x.Value);
            foreach (var lenderChance in _lenderChances)
            {
                if (value <= lenderChance.Value)
                {
                    return lenderChance.Key;
                }
                value -= lenderChance.Value;
            }
            return _lenderChances.Count > 0 ? _lenderChances[_lenderChances.Count - 1].Key : 0;
        }

        /// <summary>
        /// InterestReturnPeriod shortened by ReturnPeriodReduceRate percent.
        /// </summary>
        private float CollectionInterval()
        {
            return InterestReturnPeriod * (1f - ReturnPeriodReduceRate / 100f);
        }
    }
}
