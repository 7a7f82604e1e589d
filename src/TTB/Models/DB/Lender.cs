/*
 * Maps each row of the SQLite table lender to a Lender object, one property per named column,
 * through SQLite4Unity3d attributes.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("lender")]
    public class Lender : IDataAccessObject
    {
        /// <summary>
        /// SQLite assigns this key on insert, and the library writes the new value back to the
        /// object.
        /// </summary>
        [Column("lender_id"), AutoIncrement, PrimaryKey]
        public int LenderId { get; set; }

        [Column("lender_name")]
        public string LenderName { get; set; }

        [Column("lender_class_type")]
        public int LenderClassType { get; set; }

        [Column("lend_period")]
        public string LendPeriod { get; set; }

        [Column("display_chance")]
        public float DisplayChance { get; set; }
    }
}
