/*
 * Maps the lend chart between the business type and its table row field for field. It offers load,
 * insert and update, but no removal. No row cache is kept: each Create or Save builds a new row
 * from the business object's current values, including UserLendChartId, and hands it to the data
 * layer. The chart stores nine ChartIndex values plus ChartIndexCurrent, and ten NextChartIndex
 * values, each in its own column.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
	public static class UserLendChartDao
    {
		static UserLendChart Map(TTB.Business.UserLendChart userLendChart)
        {
            // A new row every time. Nothing from an earlier load is reused, so every column comes
            // from the business object.
            var dbObject = new UserLendChart();

            dbObject.UserLendChartId = userLendChart.UserLendChartId;
            dbObject.WorldMapId = userLendChart.WorldMapId;
            // The current chart has nine numbered points and a separate ChartIndexCurrent, whereas
            // the next chart has ten. The reverse Map must list the same fields.
            dbObject.ChartIndex1 = userLendChart.ChartIndex1;
            dbObject.ChartIndex2 = userLendChart.ChartIndex2;
            dbObject.ChartIndex3 = userLendChart.ChartIndex3;
            dbObject.ChartIndex4 = userLendChart.ChartIndex4;
            dbObject.ChartIndex5 = userLendChart.ChartIndex5;
            dbObject.ChartIndex6 = userLendChart.ChartIndex6;
            dbObject.ChartIndex7 = userLendChart.ChartIndex7;
            dbObject.ChartIndex8 = userLendChart.ChartIndex8;
            dbObject.ChartIndex9 = userLendChart.ChartIndex9;
            dbObject.ChartIndexCurrent = userLendChart.ChartIndexCurrent;
            dbObject.NextChartIndex1 = userLendChart.NextChartIndex1;
            dbObject.NextChartIndex2 = userLendChart.NextChartIndex2;
            dbObject.NextChartIndex3 = userLendChart.NextChartIndex3;
            dbObject.NextChartIndex4 = userLendChart.NextChartIndex4;
            dbObject.NextChartIndex5 = userLendChart.NextChartIndex5;
            dbObject.NextChartIndex6 = userLendChart.NextChartIndex6;
            dbObject.NextChartIndex7 = userLendChart.NextChartIndex7;
            dbObject.NextChartIndex8 = userLendChart.NextChartIndex8;
            dbObject.NextChartIndex9 = userLendChart.NextChartIndex9;
            dbObject.NextChartIndex10 = userLendChart.NextChartIndex10;
            // RemainRefreshTime, CurrentPattern and RemainPatternCount are copied as they are,
            // with no conversion or range check here.
            dbObject.RemainRefreshTime = userLendChart.RemainRefreshTime;
            dbObject.CurrentPattern = userLendChart.CurrentPattern;
			dbObject.RemainPatternCount = userLendChart.RemainPatternCount;

			return dbObject;
        }

        static TTB.Business.UserLendChart Map(UserLendChart userLendChart)
        {
            // Builds an independent business object for each row read.
            var bizObject = new TTB.Business.UserLendChart();

            bizObject.UserLendChartId = userLendChart.UserLendChartId;
            bizObject.WorldMapId = userLendChart.WorldMapId;
            bizObject.ChartIndex1 = userLendChart.ChartIndex1;
            bizObject.ChartIndex2 = userLendChart.ChartIndex2;
            bizObject.ChartIndex3 = userLendChart.ChartIndex3;
            bizObject.ChartIndex4 = userLendChart.ChartIndex4;
            bizObject.ChartIndex5 = userLendChart.ChartIndex5;
            bizObject.ChartIndex6 = userLendChart.ChartIndex6;
            bizObject.ChartIndex7 = userLendChart.ChartIndex7;
            bizObject.ChartIndex8 = userLendChart.ChartIndex8;
            bizObject.ChartIndex9 = userLendChart.ChartIndex9;
            bizObject.ChartIndexCurrent = userLendChart.ChartIndexCurrent;
            bizObject.NextChartIndex1 = userLendChart.NextChartIndex1;
            bizObject.NextChartIndex2 = userLendChart.NextChartIndex2;
            bizObject.NextChartIndex3 = userLendChart.NextChartIndex3;
            bizObject.NextChartIndex4 = userLendChart.NextChartIndex4;
            bizObject.NextChartIndex5 = userLendChart.NextChartIndex5;
            bizObject.NextChartIndex6 = userLendChart.NextChartIndex6;
            bizObject.NextChartIndex7 = userLendChart.NextChartIndex7;
            bizObject.NextChartIndex8 = userLendChart.NextChartIndex8;
            bizObject.NextChartIndex9 = userLendChart.NextChartIndex9;
            bizObject.NextChartIndex10 = userLendChart.NextChartIndex10;
            bizObject.RemainRefreshTime = userLendChart.RemainRefreshTime;
            bizObject.CurrentPattern = userLendChart.CurrentPattern;
			bizObject.RemainPatternCount = userLendChart.RemainPatternCount;

            return bizObject;
        }

        public static IEnumerable<TTB.Business.UserLendChart> GetAll()
        {
            // The whole table is read at once. The mapping runs again each time the result is
            // enumerated.
            return IDataAccessObjectExtensionMethods.Connection.Table<UserLendChart>().ToList().Select(x => Map(x));
        }

        public static void Create(this TTB.Business.UserLendChart userLendChart)
        {
            // Nothing is written back after Create(), so UserLendChartId on the business object
            // stays as the caller set it.
            var dbObject = Map(userLendChart);
            dbObject.Create();
        }

        public static void Save(this TTB.Business.UserLendChart userLendChart)
        {
            // Builds a fresh row from the current values, then saves it.
            var dbObject = Map(userLendChart);
            dbObject.Save();
        }
    }
}
