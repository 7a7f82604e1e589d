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
        private int _tapCountPerSecond;
        private int _popEarnCoin;
        private int _triggerPopGem;
        private int _triggerPopToken;
        private int _triggerPopLearning;
        private string _triggerBubbleText;
        private bool _triggerEquip;
        private bool _walkUpFlag;
        private int _activeSkillId;
        private bool _triggerBuff;
        private int _triggerMassiveCoin;
        private int _triggerEarnLearning;
        private int _triggerTapGemProgressGain;
        private int _triggerTapTokenProgressGain;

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

        /// <summary>
        /// Taps a second credited while a coin-hold skill or buff runs; 0 when none.
        /// </summary>
        public int TapCountPerSecond
        {
            get { return _tapCountPerSecond; }
            set { if (_tapCountPerSecond != value) { _tapCountPerSecond = value; OnPropertyChanged("TapCountPerSecond"); } }
        }

        /// <summary>
        /// Coin earned by one tap, for the coin pop over the player.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int PopEarnCoin
        {
            get { return _popEarnCoin; }
            set { _popEarnCoin = value; OnPropertyChanged("PopEarnCoin"); }
        }

        /// <summary>
        /// Gems just gained, for the gem pop over the player.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerPopGem
        {
            get { return _triggerPopGem; }
            set { _triggerPopGem = value; OnPropertyChanged("TriggerPopGem"); }
        }

        /// <summary>
        /// Tokens just gained, for the token pop over the player.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerPopToken
        {
            get { return _triggerPopToken; }
            set { _triggerPopToken = value; OnPropertyChanged("TriggerPopToken"); }
        }

        /// <summary>
        /// Learning just gained, for the learning pop over the player.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerPopLearning
        {
            get { return _triggerPopLearning; }
            set { _triggerPopLearning = value; OnPropertyChanged("TriggerPopLearning"); }
        }

        /// <summary>
        /// Text of a speech bubble to show over the player.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public string TriggerBubbleText
        {
            get { return _triggerBubbleText; }
            set { _triggerBubbleText = value; OnPropertyChanged("TriggerBubbleText"); }
        }

        /// <summary>
        /// Set when the worn outfit changed.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public bool TriggerEquip
        {
            get { return _triggerEquip; }
            set { _triggerEquip = value; OnPropertyChanged("TriggerEquip"); }
        }

        /// <summary>
        /// When it turns true the player calls out to wake the traders; cleared when a trader falls
        /// asleep.
        /// </summary>
        public bool WalkUpFlag
        {
            get { return _walkUpFlag; }
            set { if (_walkUpFlag != value) { _walkUpFlag = value; OnPropertyChanged("WalkUpFlag"); } }
        }

        /// <summary>
        /// Male characters have ids in the 100s (player_101), female ones in the 200s (player_201).
        /// </summary>
        public bool IsMale()
        {
            return PlayerCharacterId < 200;
        }

        /// <summary>
        /// Signals for the player's figure; every set raises PropertyChanged.
        /// </summary>
        public int ActiveSkillId
        {
            get { return _activeSkillId; }
            set { _activeSkillId = value; OnPropertyChanged("ActiveSkillId"); }
        }

        public bool TriggerBuff
        {
            get { return _triggerBuff; }
            set { _triggerBuff = value; OnPropertyChanged("TriggerBuff"); }
        }

        public int TriggerMassiveCoin
        {
            get { return _triggerMassiveCoin; }
            set { _triggerMassiveCoin = value; OnPropertyChanged("TriggerMassiveCoin"); }
        }

        public int TriggerEarnLearning
        {
            get { return _triggerEarnLearning; }
            set { _triggerEarnLearning = value; OnPropertyChanged("TriggerEarnLearning"); }
        }

        public int TriggerTapGemProgressGain
        {
            get { return _triggerTapGemProgressGain; }
            set { _triggerTapGemProgressGain = value; OnPropertyChanged("TriggerTapGemProgressGain"); }
        }

        public int TriggerTapTokenProgressGain
        {
            get { return _triggerTapTokenProgressGain; }
            set { _triggerTapTokenProgressGain = value; OnPropertyChanged("TriggerTapTokenProgressGain"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
