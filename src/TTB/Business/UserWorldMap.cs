using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_world_map as Dao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserWorldMap : INotifyPropertyChanged
    {
        private int _worldMapId;
        private long _userCoin;
        private long _userLearning;
        private bool _isOwned;
        private bool _isNew;
        private bool _isKeyEarned;
        private int _tapSeqId;
        private long _offlineCoin;
        private long _playerMaxCoin;

        public event PropertyChangedEventHandler PropertyChanged;

        public int WorldMapId
        {
            get { return _worldMapId; }
            set { if (_worldMapId != value) { _worldMapId = value; OnPropertyChanged("WorldMapId"); } }
        }

        public long UserCoin
        {
            get { return _userCoin; }
            set { if (_userCoin != value) { _userCoin = value; OnPropertyChanged("UserCoin"); } }
        }

        public long UserLearning
        {
            get { return _userLearning; }
            set { if (_userLearning != value) { _userLearning = value; OnPropertyChanged("UserLearning"); } }
        }

        public bool IsOwned
        {
            get { return _isOwned; }
            set { if (_isOwned != value) { _isOwned = value; OnPropertyChanged("IsOwned"); } }
        }

        public bool IsNew
        {
            get { return _isNew; }
            set { if (_isNew != value) { _isNew = value; OnPropertyChanged("IsNew"); } }
        }

        public bool IsKeyEarned
        {
            get { return _isKeyEarned; }
            set { if (_isKeyEarned != value) { _isKeyEarned = value; OnPropertyChanged("IsKeyEarned"); } }
        }

        public int TapSeqId
        {
            get { return _tapSeqId; }
            set { if (_tapSeqId != value) { _tapSeqId = value; OnPropertyChanged("TapSeqId"); } }
        }

        public long OfflineCoin
        {
            get { return _offlineCoin; }
            set { if (_offlineCoin != value) { _offlineCoin = value; OnPropertyChanged("OfflineCoin"); } }
        }

        public long PlayerMaxCoin
        {
            get { return _playerMaxCoin; }
            set { if (_playerMaxCoin != value) { _playerMaxCoin = value; OnPropertyChanged("PlayerMaxCoin"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
