using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_achievement as UserAchievementDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserAchievement : INotifyPropertyChanged
    {
        private int _userAchievementId;
        private string _achievementType;
        private int _rating;
        private long _amount;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserAchievementId
        {
            get { return _userAchievementId; }
            set { if (_userAchievementId != value) { _userAchievementId = value; OnPropertyChanged("UserAchievementId"); } }
        }

        public string AchievementType
        {
            get { return _achievementType; }
            set { if (_achievementType != value) { _achievementType = value; OnPropertyChanged("AchievementType"); } }
        }

        public int Rating
        {
            get { return _rating; }
            set { if (_rating != value) { _rating = value; OnPropertyChanged("Rating"); } }
        }

        public long Amount
        {
            get { return _amount; }
            set { if (_amount != value) { _amount = value; OnPropertyChanged("Amount"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
