/*
 * Loads all task list rows over the shared static connection and maps each one to a business
 * object, with the table listed before mapping begins.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TaskListDao
  {
    /// <summary>
    /// Only TaskId and TaskType are copied. Any other column on the stored row is dropped.
    /// </summary>
    private static TTB.Business.TaskList Map(TTB.Models.DB.TaskList tg)
    {
      var businessModel = new TTB.Business.TaskList()
      {
        TaskId = tg.TaskId,
        TaskType = tg.TaskType,

      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TaskList> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TaskList, TTB.Business.TaskList>(System.Linq.Enumerable.ToList<TTB.Models.DB.TaskList>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TaskList>()), x => Map(x));
        }
  }
}
