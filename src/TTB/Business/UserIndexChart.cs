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
        private int _remainRefreshTime;
        private int _currentPattern;
        private int _remainPatternCount;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserIndexChartId
        {
            get { return _userIndexChartId; }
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

        public long ChartIndexCurrent
        {
            get { return _chartIndexCurrent; }
            set { if (_chartIndexCurrent != value) { _chartIndexCurrent = value; OnPropertyChanged("ChartIndexCurrent"); } }
        }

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

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
