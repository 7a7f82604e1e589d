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
        private Achievement _achievement;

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

        /// <summary>
        /// The achievement row of this type and rating; UserService sets it.
        /// </summary>
        public Achievement Achievement
        {
            get { return _achievement; }
            set { if (_achievement != value) { _achievement = value; OnPropertyChanged("Achievement"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
