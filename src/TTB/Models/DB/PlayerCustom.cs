/*
 * Maps rows of the player_custom table to PlayerCustom objects through SQLite4Unity3d attributes.
 * Each row holds an item name, a gender and a type, skill fields, and an unlock rule given as a
 * type string and a value string.
 */
using System;
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("player_custom")]
    public class PlayerCustom : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("player_custom_id")]
        public int PlayerCustomId { get; set; }

        [Column("sequence")]
        public int Sequence { get; set; }

        [Column("item_name")]
        public string ItemName { get; set; }

        [Column("gender")]
        public string Gender { get; set; }

        [Column("type")]
        public string Type { get; set; }

        [Column("skill_id")]
        public int SkillId { get; set; }

        [Column("skill_amount")]
        public float SkillAmount { get; set; }

        [Column("skill_rank")]
        public int SkillRank { get; set; }

        [Column("unlock_type")]
        public string UnlockType { get; set; }

        /// <summary>
        /// The unlock value is stored as a string, so any numeric meaning has to be parsed by the
        /// code that reads it.
        /// </summary>
        [Column("unlock_value")]
        public string UnlockValue { get; set; }

        [Column("image_name")]
        public string ImageName { get; set; }
    }
}
