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

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
