/*
 * Maps rows of the task_list table to TaskList objects, each pairing a caller-supplied task_id key
 * with a task_type string.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("task_list")]
    public class TaskList : IDataAccessObject
    {
        [PrimaryKey, Column("task_id")]
        public int TaskId { get; set; }

        [Column("task_type")]
        public string TaskType { get; set; }
    }
}
