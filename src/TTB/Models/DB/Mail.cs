/*
 * Maps rows of the mail table to Mail objects through SQLite4Unity3d attributes, one property per
 * column.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("mail")]
    public class Mail : IDataAccessObject
    {
        [AutoIncrement, PrimaryKey, Column("mail_id")]
        public int MailId { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("mail_type")]
        public string MailType { get; set; }

        /// <summary>
        /// SQLite has no boolean type, so this flag and Unique are stored as the integers 0 or 1.
        /// </summary>
        [Column("watch_ads")]
        public bool WatchAds { get; set; }

        [Column("amount")]
        public float Amount { get; set; }

        [Column("duration")]
        public int Duration { get; set; }

        [Column("chance")]
        public float Chance { get; set; }

        [Column("unique")]
        public bool Unique { get; set; }

    }
}
