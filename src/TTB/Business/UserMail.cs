using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_mail as UserMailDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserMail : INotifyPropertyChanged
    {
        private int _userMailId;
        private int _mailId;
        private string _actionType;
        private int _actionRemainTime;
        private bool _adsWatched;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserMailId
        {
            get { return _userMailId; }
            set { if (_userMailId != value) { _userMailId = value; OnPropertyChanged("UserMailId"); } }
        }

        public int MailId
        {
            get { return _mailId; }
            set { if (_mailId != value) { _mailId = value; OnPropertyChanged("MailId"); } }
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

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
