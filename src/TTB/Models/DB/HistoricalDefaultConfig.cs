/*
 * Maps a historical_default_config row, which pairs a HistoricalDefaultRate with a DefaultRate as
 * two floats, to a plain object. Listing PrimaryKey before AutoIncrement binds the same as the
 * reverse order.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("historical_default_config")]
    public class HistoricalDefaultConfig : IDataAccessObject
    {
        [Column("historical_default_config_id"), PrimaryKey, AutoIncrement] public int HistoricalDefaultConfigId { get; set; }    
        [Column("historical_default_rate")] public float HistoricalDefaultRate { get; set; }    
        [Column("default_rate")] public float DefaultRate { get; set; }
    }
}
