using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_trader_spot as Dao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserTraderSpot : INotifyPropertyChanged
    {
        private int _userTraderSpotId;
        private int _userTraderId;
        private int _spot;
        private bool _show;
        private int _worldMapId;
        private UserTrader _userTrader;
        private bool _triggerBuff;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserTraderSpotId
        {
            get { return _userTraderSpotId; }
            set { if (_userTraderSpotId != value) { _userTraderSpotId = value; OnPropertyChanged("UserTraderSpotId"); } }
        }

        public int UserTraderId
        {
            get { return _userTraderId; }
            set { if (_userTraderId != value) { _userTraderId = value; OnPropertyChanged("UserTraderId"); } }
        }

        public int Spot
        {
            get { return _spot; }
            set { if (_spot != value) { _spot = value; OnPropertyChanged("Spot"); } }
        }

        public bool Show
        {
            get { return _show; }
            set { if (_show != value) { _show = value; OnPropertyChanged("Show"); } }
        }

        public int WorldMapId
        {
            get { return _worldMapId; }
            set { if (_worldMapId != value) { _worldMapId = value; OnPropertyChanged("WorldMapId"); } }
        }

        /// <summary>
        /// The trader at this desk, or null; UserService sets it with UserTraderId.
        /// </summary>
        public UserTrader UserTrader
        {
            get { return _userTrader; }
            set { if (_userTrader != value) { _userTrader = value; OnPropertyChanged("UserTrader"); } }
        }

        /// <summary>
        /// Toggled when the buffs on the desk change; every set raises PropertyChanged.
        /// </summary>
        public bool TriggerBuff
        {
            get { return _triggerBuff; }
            set { _triggerBuff = value; OnPropertyChanged("TriggerBuff"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
