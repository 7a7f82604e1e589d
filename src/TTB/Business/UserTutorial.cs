using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_tutorial as Dao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserTutorial : INotifyPropertyChanged
    {
        private int _userTutorialId;
        private string _tutorialName;
        private string _requireTutorialName;
        private string _actionType;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserTutorialId
        {
            get { return _userTutorialId; }
            set { if (_userTutorialId != value) { _userTutorialId = value; OnPropertyChanged("UserTutorialId"); } }
        }

        public string TutorialName
        {
            get { return _tutorialName; }
            set { if (_tutorialName != value) { _tutorialName = value; OnPropertyChanged("TutorialName"); } }
        }

        public string RequireTutorialName
        {
            get { return _requireTutorialName; }
            set { if (_requireTutorialName != value) { _requireTutorialName = value; OnPropertyChanged("RequireTutorialName"); } }
        }

        public string ActionType
        {
            get { return _actionType; }
            set { if (_actionType != value) { _actionType = value; OnPropertyChanged("ActionType"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
