/*
 * Maps a user_lend_chart row with an auto-incremented id and a world map id. It holds two
 * fixed-width series of chart indices, a current index, a refresh countdown, and a pattern with
 * its remaining count. The series are spread over numbered columns instead of a collection,
 * because each property maps to one scalar column; code that walks a series has to name each
 * property.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_lend_chart")]
    public class UserLendChart : IDataAccessObject {
        
        public UserLendChart() {
        }

        /// <summary>
        /// The database assigns this id on insert. The world map id is a plain column, so nothing
        /// in this mapping stops several rows from sharing one world map.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("user_lend_chart_id")]
        [SQLite4Unity3d.AutoIncrementAttribute()]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        public int UserLendChartId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("world_map_id")]
        public int WorldMapId {get;set;}

        /// <summary>
        /// There are nine numbered slots, ChartIndex1 to ChartIndex9, and ChartIndexCurrent is kept
        /// in its own column after them.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("chart_index_1")]
        public int ChartIndex1 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_index_2")]
        public int ChartIndex2 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_index_3")]
        public int ChartIndex3 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_index_4")]
        public int ChartIndex4 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_index_5")]
        public int ChartIndex5 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_index_6")]
        public int ChartIndex6 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_index_7")]
        public int ChartIndex7 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_index_8")]
        public int ChartIndex8 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_index_9")]
        public int ChartIndex9 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_index_current")]
        public int ChartIndexCurrent {get;set;}

        /// <summary>
        /// The next series has ten slots, one more than the nine ChartIndex slots. Copying one
        /// series into the other therefore does not line up one to one: NextChartIndex10 has no
        /// ChartIndex10 to go to.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("next_chart_index_1")]
        public int NextChartIndex1 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_chart_index_2")]
        public int NextChartIndex2 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_chart_index_3")]
        public int NextChartIndex3 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_chart_index_4")]
        public int NextChartIndex4 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_chart_index_5")]
        public int NextChartIndex5 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_chart_index_6")]
        public int NextChartIndex6 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_chart_index_7")]
        public int NextChartIndex7 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_chart_index_8")]
        public int NextChartIndex8 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_chart_index_9")]
        public int NextChartIndex9 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("next_chart_index_10")]
        public int NextChartIndex10 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("remain_refresh_time")]
        public int RemainRefreshTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("current_pattern")]
        public int CurrentPattern {get;set;}

        [SQLite4Unity3d.ColumnAttribute("remain_pattern_count")]
        public int RemainPatternCount {get;set;}
    }
}
