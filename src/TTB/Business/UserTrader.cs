using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_trader as UserTraderDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserTrader : INotifyPropertyChanged
    {
        private int _userTraderId;
        private int _traderId;
        private int _earnCoinRemainTime;
        private int _earnLearningRemainTime;
        private int _actionRemainTime;
        private string _actionType;
        private bool _isOwned;
        private bool _isNew;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserTraderId
        {
            get { return _userTraderId; }
            set { if (_userTraderId != value) { _userTraderId = value; OnPropertyChanged("UserTraderId"); } }
        }

        public int TraderId
        {
            get { return _traderId; }
            set { if (_traderId != value) { _traderId = value; OnPropertyChanged("TraderId"); } }
        }

        public int EarnCoinRemainTime
        {
            get { return _earnCoinRemainTime; }
            set { if (_earnCoinRemainTime != value) { _earnCoinRemainTime = value; OnPropertyChanged("EarnCoinRemainTime"); } }
        }

        public int EarnLearningRemainTime
        {
            get { return _earnLearningRemainTime; }
            set { if (_earnLearningRemainTime != value) { _earnLearningRemainTime = value; OnPropertyChanged("EarnLearningRemainTime"); } }
        }

        public int ActionRemainTime
        {
            get { return _actionRemainTime; }
            set { if (_actionRemainTime != value) { _actionRemainTime = value; OnPropertyChanged("ActionRemainTime"); } }
        }

        public string ActionType
        {
            get { return _actionType; }
            set { if (_actionType != value) { _actionType = value; OnPropertyChanged("ActionType"); } }
        }

        public bool IsOwned
        {
            get { return _isOwned; }
            set { if (_isOwned != value) { _isOwned = value; OnPropertyChanged("IsOwned"); } }
        }

        public bool IsNew
        {
            get { return _isNew; }
            set { if (_isNew != value) { _isNew = value; OnPropertyChanged("IsNew"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
