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
        private Skill _skill;
        private SkillUpgrade _currentSkillUpgrade;
        private bool _locked;
        private float _holdingLastUpdateTime = -1f;
        private float _holdingCoolDownRemainTime;
        private float _holdingCoolDownTime = 1f;
        private SkillUpgrade _nextSkillUpgrade;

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

        /// <summary>
        /// The skill's catalogue row; UserService sets it at load.
        /// </summary>
        public Skill Skill
        {
            get { return _skill; }
            set { if (_skill != value) { _skill = value; OnPropertyChanged("Skill"); } }
        }

        /// <summary>
        /// The upgrade row of the current level, or null (level 0).
        /// </summary>
        public SkillUpgrade CurrentSkillUpgrade
        {
            get { return _currentSkillUpgrade; }
            set { if (_currentSkillUpgrade != value) { _currentSkillUpgrade = value; OnPropertyChanged("CurrentSkillUpgrade"); } }
        }

        /// <summary>
        /// True while the skill's requirements are not met.
        /// </summary>
        public bool Locked
        {
            get { return _locked; }
            set { if (_locked != value) { _locked = value; OnPropertyChanged("Locked"); } }
        }

        /// <summary>
        /// Game time the coin-hold tapping was last counted; negative while unset.
        /// </summary>
        public float HoldingLastUpdateTime
        {
            get { return _holdingLastUpdateTime; }
            set { if (_holdingLastUpdateTime != value) { _holdingLastUpdateTime = value; OnPropertyChanged("HoldingLastUpdateTime"); } }
        }

        /// <summary>
        /// Seconds left before the coin-hold skill credits its next burst of taps.
        /// </summary>
        public float HoldingCoolDownRemainTime
        {
            get { return _holdingCoolDownRemainTime; }
            set { if (_holdingCoolDownRemainTime != value) { _holdingCoolDownRemainTime = value; OnPropertyChanged("HoldingCoolDownRemainTime"); } }
        }

        /// <summary>
        /// Seconds between two bursts of taps of the coin-hold skill: one burst a second.
        /// </summary>
        public float HoldingCoolDownTime
        {
            get { return _holdingCoolDownTime; }
            set { if (_holdingCoolDownTime != value) { _holdingCoolDownTime = value; OnPropertyChanged("HoldingCoolDownTime"); } }
        }

        /// <summary>
        /// The upgrade row of the next level; null at the top level.
        /// </summary>
        public SkillUpgrade NextSkillUpgrade
        {
            get { return _nextSkillUpgrade; }
            set { if (_nextSkillUpgrade != value) { _nextSkillUpgrade = value; OnPropertyChanged("NextSkillUpgrade"); } }
        }

        /// <summary>
        /// A skill the player uses from the HUD: bought, with a duration when used.
        /// </summary>
        public bool IsActivePlayerSkill()
        {
            return Level > 0 && CurrentSkillUpgrade != null && CurrentSkillUpgrade.Duration > 0;
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
