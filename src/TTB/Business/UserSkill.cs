using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_skill as UserSkillDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserSkill : INotifyPropertyChanged
    {
        private int _userSkillId;
        private int _skillId;
        private int _level;
        private string _actionType;
        private int _actionRemainTime;
        private int _worldMapId;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserSkillId
        {
            get { return _userSkillId; }
            set { if (_userSkillId != value) { _userSkillId = value; OnPropertyChanged("UserSkillId"); } }
        }

        public int SkillId
        {
            get { return _skillId; }
            set { if (_skillId != value) { _skillId = value; OnPropertyChanged("SkillId"); } }
        }

        public int Level
        {
            get { return _level; }
            set { if (_level != value) { _level = value; OnPropertyChanged("Level"); } }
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
