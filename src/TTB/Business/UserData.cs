using System;
using System.ComponentModel;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_data as UserDataDao maps it; each property raises PropertyChanged
    /// when its value changes, so views can follow it.
    /// </summary>
    public class UserData : INotifyPropertyChanged
    {
        private int _userId;
        private string _playerName;
        private long _userCoin;
        private long _userGem;
        private long _userLearning;
        private bool _inited;
        private DateTime _launchTime;
        private string _launchVersion;
        private float _gameTime;
        private DateTime _signOutTime;
        private int _buyRecommendRemainTime;
        private int _sellRecommendRemainTime;
        private int _newsRemainTime;
        private int _traderSleepRemainTime;
        private int _adsGemRemainTime;
        private int _offlineVaultCoin;
        private long _maxProfit;
        private bool _becomeTrillionaire;
        private int _worldMapId;
        private long _userToken;
        private bool _worldMapButtonActive;
        private float _marginalTraderCoolDownRemainTime;
        private int _dailyBonusCurrentGroupId;
        private int _dailyBonusLastCollectDay;
        private long _dailyBonusLastCollectTimestamp;
        private int _indexTradingSuccessCount;
        private int _currentTokenTapCount;
        private int _rewardTokenTapCount;
        private int _rewardTokenSeq;
        private int _currentGemTapCount;
        private int _rewardGemTapCount;
        private int _rewardGemSeq;
        private int _userKey;
        private int _lendSuccessCount;
        private long _totalLendCollected;
        private long _totalLended;
        private int _lendPopularity;
        private float _dynamicQuestCooldown;
        private int _lastQuestId;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserId
        {
            get { return _userId; }
            set { if (_userId != value) { _userId = value; OnPropertyChanged("UserId"); } }
        }

        public string PlayerName
        {
            get { return _playerName; }
            set { if (_playerName != value) { _playerName = value; OnPropertyChanged("PlayerName"); } }
        }

        public long UserCoin
        {
            get { return _userCoin; }
            set { if (_userCoin != value) { _userCoin = value; OnPropertyChanged("UserCoin"); } }
        }

        public long UserGem
        {
            get { return _userGem; }
            set { if (_userGem != value) { _userGem = value; OnPropertyChanged("UserGem"); } }
        }

        public long UserLearning
        {
            get { return _userLearning; }
            set { if (_userLearning != value) { _userLearning = value; OnPropertyChanged("UserLearning"); } }
        }

        public bool Inited
        {
            get { return _inited; }
            set { if (_inited != value) { _inited = value; OnPropertyChanged("Inited"); } }
        }

        public DateTime LaunchTime
        {
            get { return _launchTime; }
            set { if (_launchTime != value) { _launchTime = value; OnPropertyChanged("LaunchTime"); } }
        }

        public string LaunchVersion
        {
            get { return _launchVersion; }
            set { if (_launchVersion != value) { _launchVersion = value; OnPropertyChanged("LaunchVersion"); } }
        }

        public float GameTime
        {
            get { return _gameTime; }
            set { if (_gameTime != value) { _gameTime = value; OnPropertyChanged("GameTime"); } }
        }

        public DateTime SignOutTime
        {
            get { return _signOutTime; }
            set { if (_signOutTime != value) { _signOutTime = value; OnPropertyChanged("SignOutTime"); } }
        }

        public int BuyRecommendRemainTime
        {
            get { return _buyRecommendRemainTime; }
            set { if (_buyRecommendRemainTime != value) { _buyRecommendRemainTime = value; OnPropertyChanged("BuyRecommendRemainTime"); } }
        }

        public int SellRecommendRemainTime
        {
            get { return _sellRecommendRemainTime; }
            set { if (_sellRecommendRemainTime != value) { _sellRecommendRemainTime = value; OnPropertyChanged("SellRecommendRemainTime"); } }
        }

        public int NewsRemainTime
        {
            get { return _newsRemainTime; }
            set { if (_newsRemainTime != value) { _newsRemainTime = value; OnPropertyChanged("NewsRemainTime"); } }
        }

        public int TraderSleepRemainTime
        {
            get { return _traderSleepRemainTime; }
            set { if (_traderSleepRemainTime != value) { _traderSleepRemainTime = value; OnPropertyChanged("TraderSleepRemainTime"); } }
        }

        public int AdsGemRemainTime
        {
            get { return _adsGemRemainTime; }
            set { if (_adsGemRemainTime != value) { _adsGemRemainTime = value; OnPropertyChanged("AdsGemRemainTime"); } }
        }

        public int OfflineVaultCoin
        {
            get { return _offlineVaultCoin; }
            set { if (_offlineVaultCoin != value) { _offlineVaultCoin = value; OnPropertyChanged("OfflineVaultCoin"); } }
        }

        public long MaxProfit
        {
            get { return _maxProfit; }
            set { if (_maxProfit != value) { _maxProfit = value; OnPropertyChanged("MaxProfit"); } }
        }

        public bool BecomeTrillionaire
        {
            get { return _becomeTrillionaire; }
            set { if (_becomeTrillionaire != value) { _becomeTrillionaire = value; OnPropertyChanged("BecomeTrillionaire"); } }
        }

        public int WorldMapId
        {
            get { return _worldMapId; }
            set { if (_worldMapId != value) { _worldMapId = value; OnPropertyChanged("WorldMapId"); } }
        }

        public long UserToken
        {
            get { return _userToken; }
            set { if (_userToken != value) { _userToken = value; OnPropertyChanged("UserToken"); } }
        }

        public bool WorldMapButtonActive
        {
            get { return _worldMapButtonActive; }
            set { if (_worldMapButtonActive != value) { _worldMapButtonActive = value; OnPropertyChanged("WorldMapButtonActive"); } }
        }

        public float MarginalTraderCoolDownRemainTime
        {
            get { return _marginalTraderCoolDownRemainTime; }
            set { if (_marginalTraderCoolDownRemainTime != value) { _marginalTraderCoolDownRemainTime = value; OnPropertyChanged("MarginalTraderCoolDownRemainTime"); } }
        }

        public int DailyBonusCurrentGroupId
        {
            get { return _dailyBonusCurrentGroupId; }
            set { if (_dailyBonusCurrentGroupId != value) { _dailyBonusCurrentGroupId = value; OnPropertyChanged("DailyBonusCurrentGroupId"); } }
        }

        public int DailyBonusLastCollectDay
        {
            get { return _dailyBonusLastCollectDay; }
            set { if (_dailyBonusLastCollectDay != value) { _dailyBonusLastCollectDay = value; OnPropertyChanged("DailyBonusLastCollectDay"); } }
        }

        public long DailyBonusLastCollectTimestamp
        {
            get { return _dailyBonusLastCollectTimestamp; }
            set { if (_dailyBonusLastCollectTimestamp != value) { _dailyBonusLastCollectTimestamp = value; OnPropertyChanged("DailyBonusLastCollectTimestamp"); } }
        }

        public int IndexTradingSuccessCount
        {
            get { return _indexTradingSuccessCount; }
            set { if (_indexTradingSuccessCount != value) { _indexTradingSuccessCount = value; OnPropertyChanged("IndexTradingSuccessCount"); } }
        }

        public int CurrentTokenTapCount
        {
            get { return _currentTokenTapCount; }
            set { if (_currentTokenTapCount != value) { _currentTokenTapCount = value; OnPropertyChanged("CurrentTokenTapCount"); } }
        }

        public int RewardTokenTapCount
        {
            get { return _rewardTokenTapCount; }
            set { if (_rewardTokenTapCount != value) { _rewardTokenTapCount = value; OnPropertyChanged("RewardTokenTapCount"); } }
        }

        public int RewardTokenSeq
        {
            get { return _rewardTokenSeq; }
            set { if (_rewardTokenSeq != value) { _rewardTokenSeq = value; OnPropertyChanged("RewardTokenSeq"); } }
        }

        public int CurrentGemTapCount
        {
            get { return _currentGemTapCount; }
            set { if (_currentGemTapCount != value) { _currentGemTapCount = value; OnPropertyChanged("CurrentGemTapCount"); } }
        }

        public int RewardGemTapCount
        {
            get { return _rewardGemTapCount; }
            set { if (_rewardGemTapCount != value) { _rewardGemTapCount = value; OnPropertyChanged("RewardGemTapCount"); } }
        }

        public int RewardGemSeq
        {
            get { return _rewardGemSeq; }
            set { if (_rewardGemSeq != value) { _rewardGemSeq = value; OnPropertyChanged("RewardGemSeq"); } }
        }

        public int UserKey
        {
            get { return _userKey; }
            set { if (_userKey != value) { _userKey = value; OnPropertyChanged("UserKey"); } }
        }

        public int LendSuccessCount
        {
            get { return _lendSuccessCount; }
            set { if (_lendSuccessCount != value) { _lendSuccessCount = value; OnPropertyChanged("LendSuccessCount"); } }
        }

        public long TotalLendCollected
        {
            get { return _totalLendCollected; }
            set { if (_totalLendCollected != value) { _totalLendCollected = value; OnPropertyChanged("TotalLendCollected"); } }
        }

        public long TotalLended
        {
            get { return _totalLended; }
            set { if (_totalLended != value) { _totalLended = value; OnPropertyChanged("TotalLended"); } }
        }

        public int LendPopularity
        {
            get { return _lendPopularity; }
            set { if (_lendPopularity != value) { _lendPopularity = value; OnPropertyChanged("LendPopularity"); } }
        }

        public float DynamicQuestCooldown
        {
            get { return _dynamicQuestCooldown; }
            set { if (_dynamicQuestCooldown != value) { _dynamicQuestCooldown = value; OnPropertyChanged("DynamicQuestCooldown"); } }
        }

        public int LastQuestId
        {
            get { return _lastQuestId; }
            set { if (_lastQuestId != value) { _lastQuestId = value; OnPropertyChanged("LastQuestId"); } }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
