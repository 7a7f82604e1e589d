/*
 * Maps rows of the lender_refresh table to LenderRefresh objects, each pairing an integer
 * popularity value with an integer refresh_time value.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("lender_refresh")]
    public class LenderRefresh : IDataAccessObject
    {
        [Column("lender_refresh_id"), PrimaryKey, AutoIncrement]
        public int LenderRefreshId { get; set; }

        [Column("popularity")]
        public int Popularity { get; set; }

        [Column("refresh_time")]
        public int RefreshTime { get; set; }
    }
}
