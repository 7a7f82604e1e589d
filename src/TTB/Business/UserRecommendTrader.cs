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
        private Trader _trader;
        private float _lastUpdateTime;
        private bool _paused;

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

        /// <summary>
        /// The trader on offer, or null; UserService sets it.
        /// </summary>
        public Trader Trader
        {
            get { return _trader; }
            set { if (_trader != value) { _trader = value; OnPropertyChanged("Trader"); } }
        }

        /// <summary>
        /// Game time of the last once-a-second update; not stored.
        /// </summary>
        public float LastUpdateTime
        {
            get { return _lastUpdateTime; }
            set { if (_lastUpdateTime != value) { _lastUpdateTime = value; OnPropertyChanged("LastUpdateTime"); } }
        }

        /// <summary>
        /// True while the offer's panel is open: the countdown waits.
        /// </summary>
        public bool Paused
        {
            get { return _paused; }
            set { if (_paused != value) { _paused = value; OnPropertyChanged("Paused"); } }
        }

        /// <summary>
        /// Back to cooldown for cooldownTime seconds with no trader on offer.
        /// </summary>
        public void Reset(int cooldownTime)
        {
            Trader = null;
            TraderId = 0;
            ActionType = "Cooldown";
            ActionRemainTime = cooldownTime;
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
