using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_decoration as UserDecorationDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserDecoration : INotifyPropertyChanged
    {
        private int _decorationId;
        private bool _owned;

        public event PropertyChangedEventHandler PropertyChanged;

        public int DecorationId
        {
            get { return _decorationId; }
            set { if (_decorationId != value) { _decorationId = value; OnPropertyChanged("DecorationId"); } }
        }

        public bool Owned
        {
            get { return _owned; }
            set { if (_owned != value) { _owned = value; OnPropertyChanged("Owned"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
