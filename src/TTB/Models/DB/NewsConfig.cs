/*
 * Maps rows of the news_config table to NewsConfig objects. Each row pairs a news_type string, the
 * same column name News uses, with a float chance.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("news_config")]
    public class NewsConfig : IDataAccessObject
    {
        [Column("news_config_id"), AutoIncrement, PrimaryKey]
        public int NewsConfigId { get; set; }

        [Column("news_type")]
        public string NewsType { get; set; }

        [Column("chance")]
        public float Chance { get; set; }
    }
}
