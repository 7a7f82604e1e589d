using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_recommend_trader as UserRecommendTraderDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserRecommendTrader : INotifyPropertyChanged
    {
        private int _userRecommendTraderId;
        private int _traderId;
        private string _actionType;
        private int _actionRemainTime;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserRecommendTraderId
        {
            get { return _userRecommendTraderId; }
            set { if (_userRecommendTraderId != value) { _userRecommendTraderId = value; OnPropertyChanged("UserRecommendTraderId"); } }
        }

        public int TraderId
        {
            get { return _traderId; }
            set { if (_traderId != value) { _traderId = value; OnPropertyChanged("TraderId"); } }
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

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
