/*
 * Maps a user_investor row for each investor id. It holds an unlock flag, an amount and a required
 * amount, an action type with its remaining time, a reset flag, a target world map id, an original
 * cooldown and a location path.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_investor")]
    public class UserInvestor : IDataAccessObject {
        
        public UserInvestor() {
        }

        /// <summary>
        /// The caller supplies this id and it is not auto-incremented, so each investor id can
        /// appear only once.
        /// </summary>
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.ColumnAttribute("investor_id")]
        public int InvestorId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("unlocked")]
        public bool Unlocked {get;set;}

        [SQLite4Unity3d.ColumnAttribute("tap_seq_id")]
        public int TapSeqId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("amount")]
        public long Amount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("require_amount")]
        public long RequireAmount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_type")]
        public string ActionType {get;set;}

        /// <summary>
        /// This is stored as a float, unlike the int remain-time columns of the mail, player and
        /// skill tables, so fractional values survive a save.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("action_remain_time")]
        public float ActionRemainTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("need_reset")]
        public bool NeedReset {get;set;}

        [SQLite4Unity3d.ColumnAttribute("target_world_map_id")]
        public int TargetWorldMapId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("org_cool_down_time")]
        public int OrgCoolDownTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("location_path")]
        public string LocationPath {get;set;}
    }
}
