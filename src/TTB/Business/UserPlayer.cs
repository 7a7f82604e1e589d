using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_player as UserPlayerDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserPlayer : INotifyPropertyChanged
    {
        private int _userPlayerId;
        private int _playerCharacterId;
        private string _actionType;
        private int _actionRemainTime;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserPlayerId
        {
            get { return _userPlayerId; }
            set { if (_userPlayerId != value) { _userPlayerId = value; OnPropertyChanged("UserPlayerId"); } }
        }

        public int PlayerCharacterId
        {
            get { return _playerCharacterId; }
            set { if (_playerCharacterId != value) { _playerCharacterId = value; OnPropertyChanged("PlayerCharacterId"); } }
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
