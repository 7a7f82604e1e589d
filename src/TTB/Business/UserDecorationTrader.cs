using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_decoration_trader as UserDecorationTraderDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserDecorationTrader : INotifyPropertyChanged
    {
        private int _userDecorationTraderId;
        private int _decorationId;
        private string _actionType;
        private int _actionRemainTime;
        private float _discount;
        private Decoration _decoration;
        private float _lastUpdateTime;
        private bool _paused;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserDecorationTraderId
        {
            get { return _userDecorationTraderId; }
            set { if (_userDecorationTraderId != value) { _userDecorationTraderId = value; OnPropertyChanged("UserDecorationTraderId"); } }
        }

        public int DecorationId
        {
            get { return _decorationId; }
            set { if (_decorationId != value) { _decorationId = value; OnPropertyChanged("DecorationId"); } }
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

        public float Discount
        {
            get { return _discount; }
            set { if (_discount != value) { _discount = value; OnPropertyChanged("Discount"); } }
        }

        /// <summary>
        /// The decoration on offer, or null; UserService sets it.
        /// </summary>
        public Decoration Decoration
        {
            get { return _decoration; }
            set { if (_decoration != value) { _decoration = value; OnPropertyChanged("Decoration"); } }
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
        /// Back to cooldown for cooldownTime seconds with nothing on offer.
        /// </summary>
        public void Reset(int cooldownTime)
        {
            DecorationId = 0;
            Decoration = null;
            Discount = 0f;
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
