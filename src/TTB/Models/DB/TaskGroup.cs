/*
 * Maps rows of the task_group table to TaskGroup objects. Each row holds a group_id, a task_id, a
 * type with two integer type ids, and a float task amount.
 */
using System;
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("task_group")]
    public class TaskGroup : IDataAccessObject
    {
        /// <summary>
        /// This key has no AutoIncrement, so the caller supplies each row's task_group_id, and it
        /// must be unique.
        /// </summary>
        [Column("task_group_id"), PrimaryKey]
        public int TaskGroupId { get; set; }

        [Column("group_id")]
        public int GroupId { get; set; }

        [Column("task_id")]
        public int TaskId { get; set; }

        [Column("type")]
        public string Type { get; set; }

        [Column("type_id_1")]
        public int TypeId1 { get; set; }

        [Column("type_id_2")]
        public int TypeId2 { get; set; }

        [Column("task_amount")]
        public float TaskAmount { get; set; }
    }
}
