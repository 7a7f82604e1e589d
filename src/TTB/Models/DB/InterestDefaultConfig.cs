/*
 * Maps an interest_default_config row to a plain object. For one LenderClassType it holds an
 * interest rate, a lend period, a default-rate range and a recovery cost.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("interest_default_config")]
    public class InterestDefaultConfig : IDataAccessObject
    {
        [Column("interest_default_config_id"), PrimaryKey, AutoIncrement] public int InterestDefaultConfigId { get; set; }    
        [Column("lender_class_type")] public int LenderClassType { get; set; }    
        /// <summary>
        /// InterestRate is an int and LendPeriod a string, unlike the float default rates.
        /// </summary>
        [Column("interest_rate")] public int InterestRate { get; set; }    
        [Column("lend_period")] public string LendPeriod { get; set; }    
        [Column("max_default_rate")] public float MaxDefaultRate { get; set; }    
        [Column("min_default_rate")] public float MinDefaultRate { get; set; }    
        [Column("recover_currency")] public string RecoverCurrency { get; set; }    
        [Column("recover_amount")] public int RecoverAmount { get; set; }
    }
}
