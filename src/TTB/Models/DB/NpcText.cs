/*
 * Maps rows of the npc_text table to NpcText objects, each holding one text for a pair of
 * trader_id and npc_text_type.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("npc_text")]
    public class NpcText : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("npc_text_id")]
        public int NpcTextId { get; set; }

        /// <summary>
        /// Both trader_id and npc_text_type are indexed when the table is created, so lookups that
        /// filter by either column can use an index.
        /// </summary>
        [Column("trader_id"), Indexed]
        public int TraderId { get; set; }

        [Column("npc_text_type"), Indexed]
        public string NpcTextType { get; set; }

        [Column("text")]
        public string Text { get; set; }
    }
}
