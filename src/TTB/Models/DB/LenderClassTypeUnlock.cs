/*
 * Maps rows of the lender_class_type_unlock table to LenderClassTypeUnlock objects through
 * SQLite4Unity3d attributes.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("lender_class_type_unlock")]
    public class LenderClassTypeUnlock : IDataAccessObject
    {
        /// <summary>
        /// The key column lender_class_type has the same name as the lender_class_type columns of
        /// Lender and LenderConfig. AutoIncrement makes SQLite number new rows itself.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("lender_class_type")]
        public int LenderClassType { get; set; }

        [Column("lender_class_name")]
        public string LenderClassName { get; set; }

        [Column("lender_class_description")]
        public string LenderClassDescription { get; set; }

        [Column("requirement_type")]
        public string RequirementType { get; set; }

        [Column("requirement_amount")]
        public long RequirementAmount { get; set; }
    }
}
