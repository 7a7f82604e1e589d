/*
 * Holds one user_mail row for the views. Each setter compares the new value with the stored one
 * and calls OnPropertyChanged only when they differ, so listeners hear about real changes and
 * never about repeated assignments of the same value. OnPropertyChanged is the one place the event
 * is raised, and it passes the property's name as a string literal.
 */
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
        private Mail _mail;
        private float _lastUpdateTime;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserMailId
        {
            get { return _userMailId; }
            // Setting the same id again raises no event; only a differing value reaches
            // OnPropertyChanged.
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
            // String inequality compares content, so assigning an equal action name built
            // elsewhere raises nothing.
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

        /// <summary>
        /// The mail's catalogue row; UserService sets it.
        /// </summary>
        public Mail Mail
        {
            get { return _mail; }
            set { if (_mail != value) { _mail = value; OnPropertyChanged("Mail"); } }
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
        /// The names passed in must match the property names exactly, or bound views miss the
        /// change.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a handler removed between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
