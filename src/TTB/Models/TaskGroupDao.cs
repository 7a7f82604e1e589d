/*
 * Reads every task group row through the shared static connection and converts each into a
 * business object. GetAll lists the table, and Map copies each row on enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TaskGroupDao
  {
    /// <summary>
    /// TypeId1 and TypeId2 are copied without regard to Type, so their meaning is left to whoever
    /// reads Type later.
    /// </summary>
    private static TTB.Business.TaskGroup Map(TTB.Models.DB.TaskGroup tg)
    {
      var businessModel = new TTB.Business.TaskGroup()
      {
        TaskGroupId = tg.TaskGroupId,
        GroupId = tg.GroupId,
        TaskId = tg.TaskId,
        Type = tg.Type,
        TypeId1 = tg.TypeId1,
        TypeId2 = tg.TypeId2,
        TaskAmount = tg.TaskAmount

      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TaskGroup> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TaskGroup, TTB.Business.TaskGroup>(System.Linq.Enumerable.ToList<TTB.Models.DB.TaskGroup>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TaskGroup>()), x => Map(x));
        }
  }
}
