/*
 * Holds one world map's index chart as twenty long points (ChartIndex1 to 9, ChartIndexCurrent and
 * NextChartIndex1 to 10), a refresh countdown, pattern counters and two signal flags, each exposed
 * as a property that notifies listeners. GetIndexPointValue and SetIndexPointValue let callers
 * walk the points by a position from 0 to 19 instead of naming each property. ChartIndexPoints and
 * NextChartIndexPoints copy the shown half and the upcoming half into new arrays. Positional
 * writes go through the same setters as direct assignments, so listeners hear the same
 * PropertyChanged names either way.
 */
using System.Linq;
using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_index_chart as UserIndexChartDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserIndexChart : INotifyPropertyChanged
    {
        private int _userIndexChartId;
        private int _worldMapId;
        /// <summary>
        /// Backing stores for the twenty chart points, in the order of positions 0 to 19 used by
        /// GetIndexPointValue and SetIndexPointValue; they are long here, while UserLendChart keeps
        /// the same layout in int.
        /// </summary>
        private long _chartIndex1;
        private long _chartIndex2;
        private long _chartIndex3;
        private long _chartIndex4;
        private long _chartIndex5;
        private long _chartIndex6;
        private long _chartIndex7;
        private long _chartIndex8;
        private long _chartIndex9;
        private long _chartIndexCurrent;
        private long _nextChartIndex1;
        private long _nextChartIndex2;
        private long _nextChartIndex3;
        private long _nextChartIndex4;
        private long _nextChartIndex5;
        private long _nextChartIndex6;
        private long _nextChartIndex7;
        private long _nextChartIndex8;
        private long _nextChartIndex9;
        private long _nextChartIndex10;
        /// <summary>
        /// Countdown and pattern counters; nothing in this class decrements, bounds or checks them,
        /// so their ranges are whatever the writer stores.
        /// </summary>
        private int _remainRefreshTime;
        private int _currentPattern;
        private int _remainPatternCount;
        private float _lastUpdateTime;
        /// <summary>
        /// Backing fields of the two signal properties; unlike every other field, their setters
        /// notify on each write.
        /// </summary>
        private bool _triggerRefreshOffer;
        private bool _triggerRefreshOfferRemainTime;

        /// <summary>
        /// Raised by the setters through OnPropertyChanged with the property name as a literal
        /// string, so renaming a property without changing its string would leave listeners keyed
        /// to the old name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserIndexChartId
        {
            get { return _userIndexChartId; }
            // Only a real change notifies: assigning the value already held changes nothing and
            // raises no event, and every point, counter and id below follows the same rule.
            set { if (_userIndexChartId != value) { _userIndexChartId = value; OnPropertyChanged("UserIndexChartId"); } }
        }

        public int WorldMapId
        {
            get { return _worldMapId; }
            set { if (_worldMapId != value) { _worldMapId = value; OnPropertyChanged("WorldMapId"); } }
        }

        public long ChartIndex1
        {
            get { return _chartIndex1; }
            set { if (_chartIndex1 != value) { _chartIndex1 = value; OnPropertyChanged("ChartIndex1"); } }
        }

        public long ChartIndex2
        {
            get { return _chartIndex2; }
            set { if (_chartIndex2 != value) { _chartIndex2 = value; OnPropertyChanged("ChartIndex2"); } }
        }

        public long ChartIndex3
        {
            get { return _chartIndex3; }
            set { if (_chartIndex3 != value) { _chartIndex3 = value; OnPropertyChanged("ChartIndex3"); } }
        }

        public long ChartIndex4
        {
            get { return _chartIndex4; }
            set { if (_chartIndex4 != value) { _chartIndex4 = value; OnPropertyChanged("ChartIndex4"); } }
        }

        public long ChartIndex5
        {
            get { return _chartIndex5; }
            set { if (_chartIndex5 != value) { _chartIndex5 = value; OnPropertyChanged("ChartIndex5"); } }
        }

        public long ChartIndex6
        {
            get { return _chartIndex6; }
            set { if (_chartIndex6 != value) { _chartIndex6 = value; OnPropertyChanged("ChartIndex6"); } }
        }

        public long ChartIndex7
        {
            get { return _chartIndex7; }
            set { if (_chartIndex7 != value) { _chartIndex7 = value; OnPropertyChanged("ChartIndex7"); } }
        }

        public long ChartIndex8
        {
            get { return _chartIndex8; }
            set { if (_chartIndex8 != value) { _chartIndex8 = value; OnPropertyChanged("ChartIndex8"); } }
        }

        public long ChartIndex9
        {
            get { return _chartIndex9; }
            set { if (_chartIndex9 != value) { _chartIndex9 = value; OnPropertyChanged("ChartIndex9"); } }
        }

        /// <summary>
        /// Position 9 for the positional accessors, and the tenth and last element of
        /// ChartIndexPoints.
        /// </summary>
        public long ChartIndexCurrent
        {
            get { return _chartIndexCurrent; }
            set { if (_chartIndexCurrent != value) { _chartIndexCurrent = value; OnPropertyChanged("ChartIndexCurrent"); } }
        }

        /// <summary>
        /// Positions 10 to 19 run from NextChartIndex1 to NextChartIndex10, and
        /// NextChartIndexPoints returns exactly these ten in that order.
        /// </summary>
        public long NextChartIndex1
        {
            get { return _nextChartIndex1; }
            set { if (_nextChartIndex1 != value) { _nextChartIndex1 = value; OnPropertyChanged("NextChartIndex1"); } }
        }

        public long NextChartIndex2
        {
            get { return _nextChartIndex2; }
            set { if (_nextChartIndex2 != value) { _nextChartIndex2 = value; OnPropertyChanged("NextChartIndex2"); } }
        }

        public long NextChartIndex3
        {
            get { return _nextChartIndex3; }
            set { if (_nextChartIndex3 != value) { _nextChartIndex3 = value; OnPropertyChanged("NextChartIndex3"); } }
        }

        public long NextChartIndex4
        {
            get { return _nextChartIndex4; }
            set { if (_nextChartIndex4 != value) { _nextChartIndex4 = value; OnPropertyChanged("NextChartIndex4"); } }
        }

        public long NextChartIndex5
        {
            get { return _nextChartIndex5; }
            set { if (_nextChartIndex5 != value) { _nextChartIndex5 = value; OnPropertyChanged("NextChartIndex5"); } }
        }

        public long NextChartIndex6
        {
            get { return _nextChartIndex6; }
            set { if (_nextChartIndex6 != value) { _nextChartIndex6 = value; OnPropertyChanged("NextChartIndex6"); } }
        }

        public long NextChartIndex7
        {
            get { return _nextChartIndex7; }
            set { if (_nextChartIndex7 != value) { _nextChartIndex7 = value; OnPropertyChanged("NextChartIndex7"); } }
        }

        public long NextChartIndex8
        {
            get { return _nextChartIndex8; }
            set { if (_nextChartIndex8 != value) { _nextChartIndex8 = value; OnPropertyChanged("NextChartIndex8"); } }
        }

        public long NextChartIndex9
        {
            get { return _nextChartIndex9; }
            set { if (_nextChartIndex9 != value) { _nextChartIndex9 = value; OnPropertyChanged("NextChartIndex9"); } }
        }

        public long NextChartIndex10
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
            // A float compared with !=, so any new game time, however small the step, raises
            // LastUpdateTime.
            set { if (_lastUpdateTime != value) { _lastUpdateTime = value; OnPropertyChanged("LastUpdateTime"); } }
        }

        /// <summary>
        /// One of the chart's 20 points by index: 0 to 8 are ChartIndex1 to 9, 9 is
        /// ChartIndexCurrent and 10 to 19 are NextChartIndex1 to 10.
        /// </summary>
        public long GetIndexPointValue(int index)
        {
            // Builds a fresh 20-element array of the current values on each call and picks one;
            // for example, index 12 gives NextChartIndex3. An index below 0 or above 19 fails with
            // the array's IndexOutOfRangeException, not the ArgumentOutOfRangeException that
            // SetIndexPointValue throws.
            return new[] { ChartIndex1, ChartIndex2, ChartIndex3, ChartIndex4, ChartIndex5, ChartIndex6, ChartIndex7, ChartIndex8, ChartIndex9, ChartIndexCurrent,
                NextChartIndex1, NextChartIndex2, NextChartIndex3, NextChartIndex4, NextChartIndex5, NextChartIndex6, NextChartIndex7, NextChartIndex8, NextChartIndex9, NextChartIndex10 }[index];
        }

        /// <summary>
        /// Writes one point at the same position GetIndexPointValue reads, through its property
        /// setter; for example, SetIndexPointValue(9, 1200) sets ChartIndexCurrent and raises
        /// "ChartIndexCurrent" only if it held something other than 1200.
        /// </summary>
        public void SetIndexPointValue(int index, long value)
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
                // Any other position throws before anything is assigned, so a bad index leaves
                // every point as it was.
                default: throw new System.ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// The ten upcoming points, NextChartIndex1 first.
        /// </summary>
        public long[] NextChartIndexPoints
        {
            // A new array on each get: changing its elements leaves the chart untouched, so writes
            // must go through SetIndexPointValue or the properties.
            get { return new[] { NextChartIndex1, NextChartIndex2, NextChartIndex3, NextChartIndex4, NextChartIndex5, NextChartIndex6, NextChartIndex7, NextChartIndex8, NextChartIndex9, NextChartIndex10 }; }
        }

        /// <summary>
        /// The ten points the chart shows, the current one last.
        /// </summary>
        public long[] ChartIndexPoints
        {
            // Reads positions 0 to 9 through GetIndexPointValue, so ChartIndex1 comes first and
            // ChartIndexCurrent tenth; each of the ten lookups builds its own 20-value array.
            get { return Enumerable.Range(0, 10).Select(GetIndexPointValue).ToArray(); }
        }

        /// <summary>
        /// Signals: the companies' offers were renewed, their cool-downs moved.
        /// </summary>
        public bool TriggerRefreshOffer
        {
            get { return _triggerRefreshOffer; }
            // No equality check here: assigning the same value again still notifies, so a writer
            // can fire the signal repeatedly without toggling it back first.
            set { _triggerRefreshOffer = value; OnPropertyChanged("TriggerRefreshOffer"); }
        }

        /// <summary>
        /// Works the same way as TriggerRefreshOffer, notifying on every set even with an unchanged
        /// value, but under its own property name.
        /// </summary>
        public bool TriggerRefreshOfferRemainTime
        {
            get { return _triggerRefreshOfferRemainTime; }
            set { _triggerRefreshOfferRemainTime = value; OnPropertyChanged("TriggerRefreshOfferRemainTime"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the event into a local first means a listener that unsubscribes on another
            // thread between the null check and the call cannot make the call hit a null delegate.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
