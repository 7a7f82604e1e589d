/*
 * Maps rows of the lender_dialogue table to LenderDialogue objects, each holding one text entry
 * tied to a lender_id value.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("lender_dialogue")]
    public class LenderDialogue : IDataAccessObject
    {
        [Column("lender_dialogue_id"), AutoIncrement, PrimaryKey]
        public int LenderDialogueId { get; set; }

        [Column("lender_id")]
        public int LenderId { get; set; }

        /// <summary>
        /// These two columns are named TextType and Text, unlike the snake_case names elsewhere.
        /// SQLite matches column names without regard to case.
        /// </summary>
        [Column("TextType")]
        public string TextType { get; set; }

        [Column("Text")]
        public string Text { get; set; }
    }
}
