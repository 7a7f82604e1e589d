/*
 * Holds one world map's lend chart as twenty int points (ChartIndex1 to 9, ChartIndexCurrent and
 * NextChartIndex1 to 10), along with a refresh countdown, pattern counters and a signal flag that
 * notifies on every set. Points can be named directly or reached by a position from 0 to 19
 * through GetIndexPointValue and SetIndexPointValue. Both routes end in the same setters, so
 * listeners get identical PropertyChanged names. ChartIndexPoints copies out the ten shown points,
 * while the upcoming ten are read only one at a time or by name.
 */
using System.Linq;
using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_lend_chart as UserLendChartDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserLendChart : INotifyPropertyChanged
    {
        private int _userLendChartId;
        private int _worldMapId;
        /// <summary>
        /// Backing stores for the twenty points, in the order of positions 0 to 19 of the
        /// positional accessors; they hold int values, unlike the long points of UserIndexChart.
        /// </summary>
        private int _chartIndex1;
        private int _chartIndex2;
        private int _chartIndex3;
        private int _chartIndex4;
        private int _chartIndex5;
        private int _chartIndex6;
        private int _chartIndex7;
        private int _chartIndex8;
        private int _chartIndex9;
        private int _chartIndexCurrent;
        private int _nextChartIndex1;
        private int _nextChartIndex2;
        private int _nextChartIndex3;
        private int _nextChartIndex4;
        private int _nextChartIndex5;
        private int _nextChartIndex6;
        private int _nextChartIndex7;
        private int _nextChartIndex8;
        private int _nextChartIndex9;
        private int _nextChartIndex10;
        /// <summary>
        /// Countdown and pattern counters with no limits or decrements in this class; their meaning
        /// and range come from whoever writes them.
        /// </summary>
        private int _remainRefreshTime;
        private int _currentPattern;
        private int _remainPatternCount;
        private float _lastUpdateTime;
        /// <summary>
        /// Backing field of UpdateLendChartTrigger, the only setter here that notifies even when
        /// the value is unchanged.
        /// </summary>
        private bool _updateLendChartTrigger;

        /// <summary>
        /// Raised by every setter with the property name as a literal string; listeners match on
        /// that text, so it must stay equal to the property's name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserLendChartId
        {
            get { return _userLendChartId; }
            // Only a real change notifies: assigning the value already held raises nothing, and
            // every point, id and counter below works the same way.
            set { if (_userLendChartId != value) { _userLendChartId = value; OnPropertyChanged("UserLendChartId"); } }
        }

        public int WorldMapId
        {
            get { return _worldMapId; }
            set { if (_worldMapId != value) { _worldMapId = value; OnPropertyChanged("WorldMapId"); } }
        }

        public int ChartIndex1
        {
            get { return _chartIndex1; }
            set { if (_chartIndex1 != value) { _chartIndex1 = value; OnPropertyChanged("ChartIndex1"); } }
        }

        public int ChartIndex2
        {
            get { return _chartIndex2; }
            set { if (_chartIndex2 != value) { _chartIndex2 = value; OnPropertyChanged("ChartIndex2"); } }
        }

        public int ChartIndex3
        {
            get { return _chartIndex3; }
            set { if (_chartIndex3 != value) { _chartIndex3 = value; OnPropertyChanged("ChartIndex3"); } }
        }

        public int ChartIndex4
        {
            get { return _chartIndex4; }
            set { if (_chartIndex4 != value) { _chartIndex4 = value; OnPropertyChanged("ChartIndex4"); } }
        }

        public int ChartIndex5
        {
            get { return _chartIndex5; }
            set { if (_chartIndex5 != value) { _chartIndex5 = value; OnPropertyChanged("ChartIndex5"); } }
        }

        public int ChartIndex6
        {
            get { return _chartIndex6; }
            set { if (_chartIndex6 != value) { _chartIndex6 = value; OnPropertyChanged("ChartIndex6"); } }
        }

        public int ChartIndex7
        {
            get { return _chartIndex7; }
            set { if (_chartIndex7 != value) { _chartIndex7 = value; OnPropertyChanged("ChartIndex7"); } }
        }

        public int ChartIndex8
        {
            get { return _chartIndex8; }
            set { if (_chartIndex8 != value) { _chartIndex8 = value; OnPropertyChanged("ChartIndex8"); } }
        }

        public int ChartIndex9
        {
            get { return _chartIndex9; }
            set { if (_chartIndex9 != value) { _chartIndex9 = value; OnPropertyChanged("ChartIndex9"); } }
        }

        /// <summary>
        /// Position 9 for the positional accessors and the last of the ten values in
        /// ChartIndexPoints.
        /// </summary>
        public int ChartIndexCurrent
        {
            get { return _chartIndexCurrent; }
            set { if (_chartIndexCurrent != value) { _chartIndexCurrent = value; OnPropertyChanged("ChartIndexCurrent"); } }
        }

        /// <summary>
        /// Positions 10 to 19 run from NextChartIndex1 to NextChartIndex10; this class has no array
        /// property for them, so callers read them by name or with GetIndexPointValue.
        /// </summary>
        public int NextChartIndex1
        {
            get { return _nextChartIndex1; }
            set { if (_nextChartIndex1 != value) { _nextChartIndex1 = value; OnPropertyChanged("NextChartIndex1"); } }
        }

        public int NextChartIndex2
        {
            get { return _nextChartIndex2; }
            set { if (_nextChartIndex2 != value) { _nextChartIndex2 = value; OnPropertyChanged("NextChartIndex2"); } }
        }

        public int NextChartIndex3
        {
            get { return _nextChartIndex3; }
            set { if (_nextChartIndex3 != value) { _nextChartIndex3 = value; OnPropertyChanged("NextChartIndex3"); } }
        }

        public int NextChartIndex4
        {
            get { return _nextChartIndex4; }
            set { if (_nextChartIndex4 != value) { _nextChartIndex4 = value; OnPropertyChanged("NextChartIndex4"); } }
        }

        public int NextChartIndex5
        {
            get { return _nextChartIndex5; }
            set { if (_nextChartIndex5 != value) { _nextChartIndex5 = value; OnPropertyChanged("NextChartIndex5"); } }
        }

        public int NextChartIndex6
        {
            get { return _nextChartIndex6; }
            set { if (_nextChartIndex6 != value) { _nextChartIndex6 = value; OnPropertyChanged("NextChartIndex6"); } }
        }

        public int NextChartIndex7
        {
            get { return _nextChartIndex7; }
            set { if (_nextChartIndex7 != value) { _nextChartIndex7 = value; OnPropertyChanged("NextChartIndex7"); } }
        }

        public int NextChartIndex8
        {
            get { return _nextChartIndex8; }
            set { if (_nextChartIndex8 != value) { _nextChartIndex8 = value; OnPropertyChanged("NextChartIndex8"); } }
        }

        public int NextChartIndex9
        {
            get { return _nextChartIndex9; }
            set { if (_nextChartIndex9 != value) { _nextChartIndex9 = value; OnPropertyChanged("NextChartIndex9"); } }
        }

        public int NextChartIndex10
        {
            get { return _nextChartIndex10; }
            set { if (_nextChartIndex10 != value) { _nextChartIndex10 = value; OnPropertyChanged("NextChartIndex10"); } }
        }

        public int RemainRefreshTime
        {
            get { return _remainRefreshTime; }
            set { if (_remainRefreshTime != value) { _remainRefreshTime = value; OnPropertyChanged("RemainRefreshTime"); } }
        }

        public int CurrentPattern
        {
            get { return _currentPattern; }
            set { if (_currentPattern != value) { _currentPattern = value; OnPropertyChanged("CurrentPattern"); } }
        }

        public int RemainPatternCount
        {
            get { return _remainPatternCount; }
            set { if (_remainPatternCount != value) { _remainPatternCount = value; OnPropertyChanged("RemainPatternCount"); } }
        }

        /// <summary>
        /// Game time of the last once-a-second update; not stored.
        /// </summary>
        public float LastUpdateTime
        {
            get { return _lastUpdateTime; }
            // A float compared with !=, so each new game time raises LastUpdateTime, even after a
            // tiny step.
            set { if (_lastUpdateTime != value) { _lastUpdateTime = value; OnPropertyChanged("LastUpdateTime"); } }
        }

        /// <summary>
        /// Set when the chart points were regenerated.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public bool UpdateLendChartTrigger
        {
            get { return _updateLendChartTrigger; }
            // No equality check: setting true while it is already true still notifies, so a
            // regeneration can be signalled each time without resetting the flag.
            set { _updateLendChartTrigger = value; OnPropertyChanged("UpdateLendChartTrigger"); }
        }

        /// <summary>
        /// One of the chart's 20 points by index: 0 to 8 are ChartIndex1 to 9, 9 is
        /// ChartIndexCurrent and 10 to 19 are NextChartIndex1 to 10.
        /// </summary>
        public int GetIndexPointValue(int index)
        {
            // Builds a fresh 20-element array of the current values and indexes it; for example,
            // index 9 returns ChartIndexCurrent and index 10 returns NextChartIndex1. Outside 0 to
            // 19 the array throws IndexOutOfRangeException, while SetIndexPointValue throws
            // ArgumentOutOfRangeException for the same index.
            return new[] { ChartIndex1, ChartIndex2, ChartIndex3, ChartIndex4, ChartIndex5, ChartIndex6, ChartIndex7, ChartIndex8, ChartIndex9, ChartIndexCurrent,
                NextChartIndex1, NextChartIndex2, NextChartIndex3, NextChartIndex4, NextChartIndex5, NextChartIndex6, NextChartIndex7, NextChartIndex8, NextChartIndex9, NextChartIndex10 }[index];
        }

        /// <summary>
        /// Maps a position to its property setter so a loop can fill the chart; for example,
        /// SetIndexPointValue(0, 35) sets ChartIndex1 and raises "ChartIndex1" only if it was not
        /// already 35.
        /// </summary>
        public void SetIndexPointValue(int index, int value)
        {
            switch (index)
            {
                case 0: ChartIndex1 = value; break;
                case 1: ChartIndex2 = value; break;
                case 2: ChartIndex3 = value; break;
                case 3: ChartIndex4 = value; break;
                case 4: ChartIndex5 = value; break;
                case 5: ChartIndex6 = value; break;
                case 6: ChartIndex7 = value; break;
                case 7: ChartIndex8 = value; break;
                case 8: ChartIndex9 = value; break;
                case 9: ChartIndexCurrent = value; break;
                case 10: NextChartIndex1 = value; break;
                case 11: NextChartIndex2 = value; break;
                case 12: NextChartIndex3 = value; break;
                case 13: NextChartIndex4 = value; break;
                case 14: NextChartIndex5 = value; break;
                case 15: NextChartIndex6 = value; break;
                case 16: NextChartIndex7 = value; break;
                case 17: NextChartIndex8 = value; break;
                case 18: NextChartIndex9 = value; break;
                case 19: NextChartIndex10 = value; break;
                // An index outside 0 to 19 throws without touching any point, so a failed call
                // leaves the chart unchanged.
                default: throw new System.ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// The ten points the chart shows, the current one last.
        /// </summary>
        public int[] ChartIndexPoints
        {
            // Positions 0 to 9 read through GetIndexPointValue, so the result starts with
            // ChartIndex1 and ends with ChartIndexCurrent; the array is new on every get and edits
            // to it do not reach the chart.
            get { return Enumerable.Range(0, 10).Select(GetIndexPointValue).ToArray(); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on the same delegate, so a listener
            // removed in between cannot turn the call into a null reference.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
