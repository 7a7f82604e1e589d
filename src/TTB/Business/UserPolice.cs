using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_police as UserPoliceDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserPolice : INotifyPropertyChanged
    {
        private int _userPoliceId;
        private int _earnCount;
        private int _rejectCount;
        private int _requireActiveCount;
        private int _requireLeaveCount;
        private int _traderId;
        private string _policeIntroText;
        private string _traderAccuseText;
        private float _accuracy;
        private int _accusePeriod;
        private long _bribeCoin;
        private string _actionType;
        private int _actionRemainTime;
        private bool _adsWatched;
        private int _traderInvestmentId;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserPoliceId
        {
            get { return _userPoliceId; }
            set { if (_userPoliceId != value) { _userPoliceId = value; OnPropertyChanged("UserPoliceId"); } }
        }

        public int EarnCount
        {
            get { return _earnCount; }
            set { if (_earnCount != value) { _earnCount = value; OnPropertyChanged("EarnCount"); } }
        }

        public int RejectCount
        {
            get { return _rejectCount; }
            set { if (_rejectCount != value) { _rejectCount = value; OnPropertyChanged("RejectCount"); } }
        }

        public int RequireActiveCount
        {
            get { return _requireActiveCount; }
            set { if (_requireActiveCount != value) { _requireActiveCount = value; OnPropertyChanged("RequireActiveCount"); } }
        }

        public int RequireLeaveCount
        {
            get { return _requireLeaveCount; }
            set { if (_requireLeaveCount != value) { _requireLeaveCount = value; OnPropertyChanged("RequireLeaveCount"); } }
        }

        public int TraderId
        {
            get { return _traderId; }
            set { if (_traderId != value) { _traderId = value; OnPropertyChanged("TraderId"); } }
        }

        public string PoliceIntroText
        {
            get { return _policeIntroText; }
            set { if (_policeIntroText != value) { _policeIntroText = value; OnPropertyChanged("PoliceIntroText"); } }
        }

        public string TraderAccuseText
        {
            get { return _traderAccuseText; }
            set { if (_traderAccuseText != value) { _traderAccuseText = value; OnPropertyChanged("TraderAccuseText"); } }
        }

        public float Accuracy
        {
            get { return _accuracy; }
            set { if (_accuracy != value) { _accuracy = value; OnPropertyChanged("Accuracy"); } }
        }

        public int AccusePeriod
        {
            get { return _accusePeriod; }
            set { if (_accusePeriod != value) { _accusePeriod = value; OnPropertyChanged("AccusePeriod"); } }
        }

        public long BribeCoin
        {
            get { return _bribeCoin; }
            set { if (_bribeCoin != value) { _bribeCoin = value; OnPropertyChanged("BribeCoin"); } }
        }

        public string ActionType
        {
            get { return _actionType; }
            set { if (_actionType != value) { _actionType = value; OnPropertyChanged("ActionType"); } }
        }

        public int ActionRemainTime
        {
            get { return _actionRemainTime; }
            set { if (_actionRemainTime != value) { _actionRemainTime = value; OnPropertyChanged("ActionRemainTime"); } }
        }

        public bool AdsWatched
        {
            get { return _adsWatched; }
            set { if (_adsWatched != value) { _adsWatched = value; OnPropertyChanged("AdsWatched"); } }
        }

        public int TraderInvestmentId
        {
            get { return _traderInvestmentId; }
            set { if (_traderInvestmentId != value) { _traderInvestmentId = value; OnPropertyChanged("TraderInvestmentId"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
