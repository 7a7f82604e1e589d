/*
 * Maps a user_lender row for each lender id, counting successful and failed returns. The caller
 * supplies the id, so each lender has at most one row.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_lender")]
    public class UserLender : IDataAccessObject {
        
        public UserLender() {
        }

        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.ColumnAttribute("lender_id")]
        public int LenderId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("success_return_count")]
        public int SuccessReturnCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("fail_return_count")]
        public int FailReturnCount {get;set;}
    }
}
