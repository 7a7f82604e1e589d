/*
 * Maps a user_lend_record row keyed by lender class type. It holds a lend's state, timers,
 * amounts, currency, period settings, rates and a failure flag. The key is not auto-incremented,
 * so the table holds at most one row per lender class type, and a new lend for the same class must
 * replace or update that row instead of inserting a second one.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_lend_record")]
    public class UserLendRecord : IDataAccessObject {
        
        public UserLendRecord() {
        }

        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.ColumnAttribute("lender_class_type")]
        public int LenderClassType {get;set;}

        [SQLite4Unity3d.ColumnAttribute("state")]
        public int State {get;set;}

        /// <summary>
        /// The column name is coolDown as written. The ORM matches columns by this string, so it
        /// must stay exactly as the table has it.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("coolDown")]
        public float CoolDown {get;set;}

        /// <summary>
        /// Amounts are long, so values above the int limit of 2,147,483,647 still fit.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("collect_amount")]
        public long CollectAmount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("collected_amount")]
        public long CollectedAmount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_collect_time")]
        public float NextCollectTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("lender_id")]
        public int LenderId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("target_interest")]
        public int TargetInterest {get;set;}

        [SQLite4Unity3d.ColumnAttribute("last_update")]
        public float LastUpdate {get;set;}

        [SQLite4Unity3d.ColumnAttribute("lend_amount")]
        public long LendAmount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("lend_currency")]
        public string LendCurrency {get;set;}

        [SQLite4Unity3d.ColumnAttribute("period_count")]
        public int PeriodCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("interest_return_period")]
        public int InterestReturnPeriod {get;set;}

        [SQLite4Unity3d.ColumnAttribute("default_rate")]
        public float DefaultRate {get;set;}

        [SQLite4Unity3d.ColumnAttribute("result_fail")]
        public bool ResultFail {get;set;}

        [SQLite4Unity3d.ColumnAttribute("return_period_reduce_rate")]
        public float ReturnPeriodReduceRate {get;set;}

        [SQLite4Unity3d.ColumnAttribute("extra_interest_rate")]
        public int ExtraInterestRate {get;set;}
    }
}
