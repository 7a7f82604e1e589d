using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_decoration_type as UserDecorationTypeDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserDecorationType : INotifyPropertyChanged
    {
        private int _userDecorationTypeId;
        private int _decorationId;
        private string _decorationType;
        private bool _show;
        private int _earnCurrencyRemainTime;
        private int _worldMapId;
        private Decoration _decoration;
        private bool _canRemove;
        private float _lastUpdateTime;
        private int _triggerEarnCoin;
        private int _triggerEarnLearning;
        private int _triggerPopGem;
        private int _triggerPopToken;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserDecorationTypeId
        {
            get { return _userDecorationTypeId; }
            set { if (_userDecorationTypeId != value) { _userDecorationTypeId = value; OnPropertyChanged("UserDecorationTypeId"); } }
        }

        public int DecorationId
        {
            get { return _decorationId; }
            set { if (_decorationId != value) { _decorationId = value; OnPropertyChanged("DecorationId"); } }
        }

        public string DecorationType
        {
            get { return _decorationType; }
            set { if (_decorationType != value) { _decorationType = value; OnPropertyChanged("DecorationType"); } }
        }

        public bool Show
        {
            get { return _show; }
            set { if (_show != value) { _show = value; OnPropertyChanged("Show"); } }
        }

        public int EarnCurrencyRemainTime
        {
            get { return _earnCurrencyRemainTime; }
            set { if (_earnCurrencyRemainTime != value) { _earnCurrencyRemainTime = value; OnPropertyChanged("EarnCurrencyRemainTime"); } }
        }

        public int WorldMapId
        {
            get { return _worldMapId; }
            set { if (_worldMapId != value) { _worldMapId = value; OnPropertyChanged("WorldMapId"); } }
        }

        /// <summary>
        /// The decoration now placed, or null; UserService sets it.
        /// </summary>
        public Decoration Decoration
        {
            get { return _decoration; }
            set { if (_decoration != value) { _decoration = value; OnPropertyChanged("Decoration"); } }
        }

        /// <summary>
        /// Whether the placed decoration may be taken off.
        /// </summary>
        public bool CanRemove
        {
            get { return _canRemove; }
            set { if (_canRemove != value) { _canRemove = value; OnPropertyChanged("CanRemove"); } }
        }

        /// <summary>
        /// Game time of the last once-a-second update; not stored.
        /// </summary>
        public float LastUpdateTime
        {
            get { return _lastUpdateTime; }
            set { if (_lastUpdateTime != value) { _lastUpdateTime = value; OnPropertyChanged("LastUpdateTime"); } }
        }

        /// <summary>
        /// Coin just earned by the decoration, for its pop.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerEarnCoin
        {
            get { return _triggerEarnCoin; }
            set { _triggerEarnCoin = value; OnPropertyChanged("TriggerEarnCoin"); }
        }

        /// <summary>
        /// Learning just earned by the decoration, for its pop.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerEarnLearning
        {
            get { return _triggerEarnLearning; }
            set { _triggerEarnLearning = value; OnPropertyChanged("TriggerEarnLearning"); }
        }

        /// <summary>
        /// Gems just earned by the decoration, for its pop.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerPopGem
        {
            get { return _triggerPopGem; }
            set { _triggerPopGem = value; OnPropertyChanged("TriggerPopGem"); }
        }

        /// <summary>
        /// Tokens just earned by the decoration, for its pop.
        /// Signal for the views: every set raises PropertyChanged, even with an unchanged value.
        /// </summary>
        public int TriggerPopToken
        {
            get { return _triggerPopToken; }
            set { _triggerPopToken = value; OnPropertyChanged("TriggerPopToken"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
