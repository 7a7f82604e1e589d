/*
 * Maps two translation tables for SQLite4Unity3d: Translation keys each row by its En text, while
 * TranslationNew uses a generated integer id and keeps its lookup text in an unindexed Key column.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine.Assertions;

namespace TTB.Models.DB
{
    [Table("translation")]
    public class Translation : IDataAccessObject
    {
        public Translation() { }

        /// <summary>
        /// En is the primary key, so each En value can occupy one row; a plain insert of the same
        /// text again fails.
        /// </summary>
        [PrimaryKey, Column("en")]
        public string En { get; set; }
        [Column("zhtw")]
        public string Zhtw { get; set; }
        [Column("zhcn")]
        public string Zhcn { get; set; }
    }

    [Table("translation_new")]
    public class TranslationNew : IDataAccessObject
    {
        public TranslationNew() { }

        [AutoIncrement, PrimaryKey, Column("translation_id")]
        public int TranslationId { get; set; }

        [Column("key")]
        public string Key { get; set; }

        [Column("eng")]
        public string Eng { get; set; }

        [Column("cn")]
        public string Cn { get; set; }

        [Column("zh")]
        public string Zh { get; set; }

        [Column("jp")]
        public string Jp { get; set; }

    }
}
