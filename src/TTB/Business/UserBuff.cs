using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_buff as UserBuffDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserBuff : INotifyPropertyChanged
    {
        private int _userBuffId;
        private float _amount;
        private string _buffType;
        private int _remainTime;
        private int _worldMapId;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserBuffId
        {
            get { return _userBuffId; }
            set { if (_userBuffId != value) { _userBuffId = value; OnPropertyChanged("UserBuffId"); } }
        }

        public float Amount
        {
            get { return _amount; }
            set { if (_amount != value) { _amount = value; OnPropertyChanged("Amount"); } }
        }

        public string BuffType
        {
            get { return _buffType; }
            set { if (_buffType != value) { _buffType = value; OnPropertyChanged("BuffType"); } }
        }

        public int RemainTime
        {
            get { return _remainTime; }
            set { if (_remainTime != value) { _remainTime = value; OnPropertyChanged("RemainTime"); } }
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
