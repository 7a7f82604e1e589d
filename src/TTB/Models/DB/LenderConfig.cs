/*
 * Maps rows of the lender_config table to LenderConfig objects, one property per column, through
 * SQLite4Unity3d attributes. Each row carries a currency and a lender_class_type value, together
 * with paired minimum and maximum settings.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("lender_config")]
    public class LenderConfig : IDataAccessObject
    {
        [Column("lender_config_id"), AutoIncrement, PrimaryKey]
        public int LenderConfigId { get; set; }

        [Column("currency")]
        public string Currency { get; set; }

        [Column("lender_class_type")]
        public int LenderClassType { get; set; }

        [Column("chance")]
        public float Chance { get; set; }

        [Column("lend_period")]
        public string LendPeriod { get; set; }

        /// <summary>
        /// The amount columns are long, so they map to 64-bit SQLite integers. The portion and
        /// chance columns are float and are stored as REAL.
        /// </summary>
        [Column("min_lend_amount")]
        public long MinLendAmount { get; set; }

        [Column("investment_cap")]
        public long InvestmentCap { get; set; }

        [Column("min_lend_portion")]
        public float MinLendPortion { get; set; }

        [Column("max_lend_portion")]
        public float MaxLendPortion { get; set; }

        [Column("min_period_count")]
        public int MinPeriodCount { get; set; }

        [Column("max_period_count")]
        public int MaxPeriodCount { get; set; }

        [Column("interest_return_period")]
        public int InterestReturnPeriod { get; set; }
    }
}
