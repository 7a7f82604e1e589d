using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_decoration_type as UserDecorationTypeDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserDecorationType : INotifyPropertyChanged
    {
        private int _userDecorationTypeId;
        private int _decorationId;
        private string _decorationType;
        private bool _show;
        private int _earnCurrencyRemainTime;
        private int _worldMapId;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserDecorationTypeId
        {
            get { return _userDecorationTypeId; }
            set { if (_userDecorationTypeId != value) { _userDecorationTypeId = value; OnPropertyChanged("UserDecorationTypeId"); } }
        }

        public int DecorationId
        {
            get { return _decorationId; }
            set { if (_decorationId != value) { _decorationId = value; OnPropertyChanged("DecorationId"); } }
        }

        public string DecorationType
        {
            get { return _decorationType; }
            set { if (_decorationType != value) { _decorationType = value; OnPropertyChanged("DecorationType"); } }
        }

        public bool Show
        {
            get { return _show; }
            set { if (_show != value) { _show = value; OnPropertyChanged("Show"); } }
        }

        public int EarnCurrencyRemainTime
        {
            get { return _earnCurrencyRemainTime; }
            set { if (_earnCurrencyRemainTime != value) { _earnCurrencyRemainTime = value; OnPropertyChanged("EarnCurrencyRemainTime"); } }
        }

        public int WorldMapId
        {
            get { return _worldMapId; }
            set { if (_worldMapId != value) { _worldMapId = value; OnPropertyChanged("WorldMapId"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
