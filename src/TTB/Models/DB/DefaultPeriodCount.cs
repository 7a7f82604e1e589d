/*
 * Maps a default_period_count row to a plain object; the row pairs a total payment count and a
 * payment count with a float Chance.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("default_period_count")]
    public class DefaultPeriodCount : IDataAccessObject
    {
        [Column("default_period_count_id"), AutoIncrement, PrimaryKey] public int DefaultPeriodCountId { get; set; }    
        [Column("total_payment_count")] public int TotalPaymentCount { get; set; }    
        [Column("payment_count")] public int PaymentCount { get; set; }    
        [Column("chance")] public float Chance { get; set; }
    }
}
