using System.ComponentModel;
using System.Linq;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_trader as UserTraderDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserTrader : INotifyPropertyChanged
    {
        /// <summary>
        /// Action types (action_type) of a trader at the desk.
        /// </summary>
        public const string IDLE = "Idle";
        public const string IDLE_FRENZY = "IdleFrenzy";
        public const string IDLE_STOP = "IdleStop";
        public const string IDLE_SLEEP = "IdleSleep";
        public const string IDLE_AWAKE = "IdleAwake";
        public const string JAIL = "Jail";
        public const string POLICE_SUCCESS = "PoliceSuccess";

        /// <summary>
        /// Trader grades (trader.trader_grade).
        /// </summary>
        public const string NORMAL = "Normal";
        public const string PREMIUM = "Premium";

        /// <summary>
        /// The bubble_text.bubble_character_type of traders.
        /// </summary>
        public const string TRADER = "Trader";

        private int _userTraderId;
        private int _traderId;
        private int _earnCoinRemainTime;
        private int _earnLearningRemainTime;
        private int _actionRemainTime;
        private string _actionType;
        private bool _isOwned;
        private bool _isNew;
        private int _level;
        private Trader _trader;
        private TraderSkill _traderSkill;
        private UserTraderLevel _userTraderLevel;
        private int _currentWorldMapId;
        private TraderUpgrade _currentTraderUpgrade;
        private TraderUpgrade _nextTraderUpgrade;
        private int _triggerEarnCoin;
        private int _triggerEarnLearning;
        private int _triggerPopLearning;
        private string _triggerBubbleText;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserTraderId
        {
            get { return _userTraderId; }
            set { if (_userTraderId != value) { _userTraderId = value; OnPropertyChanged("UserTraderId"); } }
        }

        public int TraderId
        {
            get { return _traderId; }
            set { if (_traderId != value) { _traderId = value; OnPropertyChanged("TraderId"); } }
        }

        public int EarnCoinRemainTime
        {
            get { return _earnCoinRemainTime; }
            set { if (_earnCoinRemainTime != value) { _earnCoinRemainTime = value; OnPropertyChanged("EarnCoinRemainTime"); } }
        }

        public int EarnLearningRemainTime
        {
            get { return _earnLearningRemainTime; }
            set { if (_earnLearningRemainTime != value) { _earnLearningRemainTime = value; OnPropertyChanged("EarnLearningRemainTime"); } }
        }

        public int ActionRemainTime
        {
            get { return _actionRemainTime; }
            set { if (_actionRemainTime != value) { _actionRemainTime = value; OnPropertyChanged("ActionRemainTime"); } }
        }

        public string ActionType
        {
            get { return _actionType; }
            set { if (_actionType != value) { _actionType = value; OnPropertyChanged("ActionType"); } }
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

        /// <summary>
        /// The trader's catalogue row; UserService sets it at load.
        /// </summary>
        public Trader Trader
        {
            get { return _trader; }
            set { if (_trader != value) { _trader = value; OnPropertyChanged("Trader"); } }
        }

        /// <summary>
        /// The trader's skill now in effect, or null; UserService sets it.
        /// </summary>
        public TraderSkill TraderSkill
        {
            get { return _traderSkill; }
            set { if (_traderSkill != value) { _traderSkill = value; OnPropertyChanged("TraderSkill"); } }
        }

        /// <summary>
        /// The trader's levels per world map; UserService links it at init.
        /// </summary>
        public UserTraderLevel UserTraderLevel
        {
            get { return _userTraderLevel; }
            set { if (_userTraderLevel != value) { _userTraderLevel = value; OnPropertyChanged("UserTraderLevel"); } }
        }

        /// <summary>
        /// The world map whose level Level reads and writes (0 = none); not stored.
        /// </summary>
        public int CurrentWorldMapId
        {
            get { return _currentWorldMapId; }
            set { if (_currentWorldMapId != value) { _currentWorldMapId = value; OnPropertyChanged("CurrentWorldMapId"); } }
        }

        /// <summary>
        /// The upgrade row of the current level, on the current world map.
        /// </summary>
        public TraderUpgrade CurrentTraderUpgrade
        {
            get { return _currentTraderUpgrade; }
            set { if (_currentTraderUpgrade != value) { _currentTraderUpgrade = value; OnPropertyChanged("CurrentTraderUpgrade"); } }
        }

        /// <summary>
        /// The upgrade row of the next level, or null at the top level.
        /// </summary>
        public TraderUpgrade NextTraderUpgrade
        {
            get { return _nextTraderUpgrade; }
            set { if (_nextTraderUpgrade != value) { _nextTraderUpgrade = value; OnPropertyChanged("NextTraderUpgrade"); } }
        }

        /// <summary>
        /// Coin just earned by the trader, for the pop over the desk.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerEarnCoin
        {
            get { return _triggerEarnCoin; }
            set { _triggerEarnCoin = value; OnPropertyChanged("TriggerEarnCoin"); }
        }

        /// <summary>
        /// Learning just earned by the trader, for the pop over the desk.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerEarnLearning
        {
            get { return _triggerEarnLearning; }
            set { _triggerEarnLearning = value; OnPropertyChanged("TriggerEarnLearning"); }
        }

        /// <summary>
        /// Learning gained from a trade, for the pop over the desk.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerPopLearning
        {
            get { return _triggerPopLearning; }
            set { _triggerPopLearning = value; OnPropertyChanged("TriggerPopLearning"); }
        }

        /// <summary>
        /// Text of a speech bubble to show over the trader.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public string TriggerBubbleText
        {
            get { return _triggerBubbleText; }
            set { _triggerBubbleText = value; OnPropertyChanged("TriggerBubbleText"); }
        }

        /// <summary>
        /// The level on CurrentWorldMapId, kept in UserTraderLevel (level_wm_N). Until
        /// UserTraderLevel is linked, or while CurrentWorldMapId is not a map (1 to 10), the value
        /// is kept here only.
        /// </summary>
        public int Level
        {
            get { return HasLevelOnMap() ? LevelsOnMaps()[CurrentWorldMapId - 1] : _level; }
            set
            {
                int oldLevel = Level;
                _level = value;
                if (HasLevelOnMap())
                {
                    SetLevelOnMap(CurrentWorldMapId, value);
                }
                if (oldLevel != value)
                {
                    OnPropertyChanged("Level");
                }
            }
        }

        /// <summary>
        /// Base accuracy plus the accuracy of the current upgrade row.
        /// </summary>
        public float Accuracy
        {
            get
            {
                float baseAccuracy = Trader != null ? Trader.BaseAccuracy : 0f;
                return CurrentTraderUpgrade != null ? baseAccuracy + CurrentTraderUpgrade.Accuracy : baseAccuracy;
            }
        }

        /// <summary>
        /// Coin earned each EarnCoinPeriod: the current upgrade row's, else the base.
        /// </summary>
        public int EarnCoin
        {
            get
            {
                if (CurrentTraderUpgrade != null)
                {
                    return CurrentTraderUpgrade.EarnCoin;
                }
                return Trader != null ? Trader.BaseEarnCoin : 0;
            }
        }

        /// <summary>
        /// The highest level the trader has on any world map.
        /// </summary>
        public int GetMaxLevel()
        {
            return UserTraderLevel != null ? LevelsOnMaps().Max() : Level;
        }

        private bool HasLevelOnMap()
        {
            return UserTraderLevel != null && CurrentWorldMapId >= 1 && CurrentWorldMapId <= 10;
        }

        private int[] LevelsOnMaps()
        {
            var l = UserTraderLevel;
            return new[] { l.LevelWm1, l.LevelWm2, l.LevelWm3, l.LevelWm4, l.LevelWm5, l.LevelWm6, l.LevelWm7, l.LevelWm8, l.LevelWm9, l.LevelWm10 };
        }

        private void SetLevelOnMap(int worldMapId, int level)
        {
            var l = UserTraderLevel;
            switch (worldMapId)
            {
                case 1: l.LevelWm1 = level; break;
                case 2: l.LevelWm2 = level; break;
                case 3: l.LevelWm3 = level; break;
                case 4: l.LevelWm4 = level; break;
                case 5: l.LevelWm5 = level; break;
                case 6: l.LevelWm6 = level; break;
                case 7: l.LevelWm7 = level; break;
                case 8: l.LevelWm8 = level; break;
                case 9: l.LevelWm9 = level; break;
                case 10: l.LevelWm10 = level; break;
            }
        }

        /// <summary>
        /// The trader's level on a world map (1 to 10).
        /// </summary>
        public int GetLevelByWorld(int worldMapId)
        {
            return UserTraderLevel != null && worldMapId > 0 ? LevelsOnMaps()[worldMapId - 1] : Level;
        }

        /// <summary>
        /// A trader can leave its desk only while idle, not while trading or in jail.
        /// </summary>
        public bool CanDismiss
        {
            get
            {
                return ActionType == IDLE || ActionType == IDLE_STOP || ActionType == IDLE_FRENZY
                    || ActionType == IDLE_SLEEP || ActionType == IDLE_AWAKE;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
