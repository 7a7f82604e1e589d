/*
 * Converts user index chart records between the business type and the database row type, covering
 * the world map id, nine chart values plus the current one, ten next values, the refresh time and
 * the pattern fields. Unlike the other data-access classes here it keeps no cache: each call to
 * Map builds a new object, and Create and Save hand that new row to the row's own data-access
 * calls. GetAll reads the full table and returns business copies, and Create does not copy any id
 * back to the business object.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    /// <summary>
    /// LocalDB上UserIndexChart表的CRUD操作類
    /// </summary>
    static public class UserIndexChartDao
    {
		/// <summary>
		/// 將DB物件轉為Business物件
		/// </summary>
		/// <param name="UserIndexChart"></param>
		/// <returns></returns>
		static private TTB.Business.UserIndexChart Map(TTB.Models.DB.UserIndexChart userIndexChart)
		{
			// Field-by-field copy into a new business object; a field added to both types must be
			// added here and in the reverse Map, or it is silently dropped.
			return new TTB.Business.UserIndexChart()
            {
				UserIndexChartId = userIndexChart.UserIndexChartId,
				WorldMapId = userIndexChart.WorldMapId,
				ChartIndex1 = userIndexChart.ChartIndex1,
				ChartIndex2 = userIndexChart.ChartIndex2,
				ChartIndex3 = userIndexChart.ChartIndex3,
				ChartIndex4 = userIndexChart.ChartIndex4,
				ChartIndex5 = userIndexChart.ChartIndex5,
				ChartIndex6 = userIndexChart.ChartIndex6,
				ChartIndex7 = userIndexChart.ChartIndex7,
				ChartIndex8 = userIndexChart.ChartIndex8,
				ChartIndex9 = userIndexChart.ChartIndex9,
				ChartIndexCurrent = userIndexChart.ChartIndexCurrent,
				NextChartIndex1 = userIndexChart.NextChartIndex1,
				NextChartIndex2 = userIndexChart.NextChartIndex2,
				NextChartIndex3 = userIndexChart.NextChartIndex3,
				NextChartIndex4 = userIndexChart.NextChartIndex4,
				NextChartIndex5 = userIndexChart.NextChartIndex5,
				NextChartIndex6 = userIndexChart.NextChartIndex6,
				NextChartIndex7 = userIndexChart.NextChartIndex7,
				NextChartIndex8 = userIndexChart.NextChartIndex8,
				NextChartIndex9 = userIndexChart.NextChartIndex9,
				NextChartIndex10 = userIndexChart.NextChartIndex10,
				RemainRefreshTime = userIndexChart.RemainRefreshTime,
				CurrentPattern = userIndexChart.CurrentPattern,
				RemainPatternCount = userIndexChart.RemainPatternCount
			};
		}

		/// <summary>
		/// 將Business物件轉為DB物件
		/// </summary>
		/// <param name="userIndexChart"></param>
		/// <returns></returns>
		static private TTB.Models.DB.UserIndexChart Map(TTB.Business.UserIndexChart userIndexChart)
		{
            // Always a new row object, so Save relies on UserIndexChartId from the business object
            // to find the stored record, and any row state not listed here is not carried over.
            return new TTB.Models.DB.UserIndexChart()
            {
				UserIndexChartId = userIndexChart.UserIndexChartId,
				WorldMapId = userIndexChart.WorldMapId,
				ChartIndex1 = userIndexChart.ChartIndex1,
				ChartIndex2 = userIndexChart.ChartIndex2,
				ChartIndex3 = userIndexChart.ChartIndex3,
				ChartIndex4 = userIndexChart.ChartIndex4,
				ChartIndex5 = userIndexChart.ChartIndex5,
				ChartIndex6 = userIndexChart.ChartIndex6,
				ChartIndex7 = userIndexChart.ChartIndex7,
				ChartIndex8 = userIndexChart.ChartIndex8,
				ChartIndex9 = userIndexChart.ChartIndex9,
				ChartIndexCurrent = userIndexChart.ChartIndexCurrent,
				NextChartIndex1 = userIndexChart.NextChartIndex1,
				NextChartIndex2 = userIndexChart.NextChartIndex2,
				NextChartIndex3 = userIndexChart.NextChartIndex3,
				NextChartIndex4 = userIndexChart.NextChartIndex4,
				NextChartIndex5 = userIndexChart.NextChartIndex5,
				NextChartIndex6 = userIndexChart.NextChartIndex6,
				NextChartIndex7 = userIndexChart.NextChartIndex7,
				NextChartIndex8 = userIndexChart.NextChartIndex8,
				NextChartIndex9 = userIndexChart.NextChartIndex9,
				NextChartIndex10 = userIndexChart.NextChartIndex10,
				RemainRefreshTime = userIndexChart.RemainRefreshTime,
				CurrentPattern = userIndexChart.CurrentPattern,
				RemainPatternCount = userIndexChart.RemainPatternCount
			};
		}

		/// <summary>
		/// 列出所有UserIndexChartBusiness物件
		/// </summary>
		/// <returns></returns>
		static public IEnumerable<TTB.Business.UserIndexChart> GetAll()
		{
			// ToList runs the query at once; the following Select maps rows lazily as the caller
			// enumerates.
			return IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.UserIndexChart>().ToList().Select(x => Map(x));
		}

		/// <summary>
		/// 將UserIndexChartBusiness物件新增至資料表
		/// </summary>
		/// <param name="UserIndexChart"></param>
		static public void Create(this TTB.Business.UserIndexChart userIndexChart)
		{
			// The new row is discarded after the insert, so any id assigned to it never reaches
			// the business object.
			Map(userIndexChart).Create();
		}

		/// <summary>
		/// 將UserIndexChartBusiness物件更新至資料表, 由於取得時會依據ID去取一筆資料庫資料, 在此直接更新會對應到該ID所在的欄位, 故不會更新到其他資料
		/// </summary>
		/// <param name="userIndexChart"></param>
		static public void Save(this TTB.Business.UserIndexChart userIndexChart)
		{
			// A fresh row carrying this object's UserIndexChartId and field values is handed to
			// Save.
			Map(userIndexChart).Save();
		}
    }
}
