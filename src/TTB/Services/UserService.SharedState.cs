/*
 * Declares only state for the partial UserService: constants, properties with private setters,
 * cache fields, paired bonus sums, lock objects and switches. It has no method of its own, so
 * every value is assigned or changed in the other parts. No field has an initializer, so until
 * other code assigns them the reference fields hold null, the numbers zero and the flags false.
 * The lock objects must exist before any method locks on them, since a C# lock on a null reference
 * throws ArgumentNullException.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TTB.Business;

namespace TTB.Services
{
    /// <summary>
    /// The state the other parts share: the caches their properties fill on first use, the bonus
    /// sums that UpdateTraderSkillAmount works out, the locks, switches and constants.
    /// </summary>
    public partial class UserService
    {
        /// <summary>
        /// Being public const, its value 10 is copied into any caller compiled against it, so a
        /// change here reaches other assemblies only when they are rebuilt.
        /// </summary>
        public const int NEWS_RECORD_COUNT = 10;

        /// <summary>
        /// The number of buff rows a player keeps; set from NEWS_RECORD_COUNT by the constructor.
        /// </summary>
        public int BUFF_COUNT { get; private set; }

        /// <summary>
        /// Player custom ids below this one are the default clothes every player owns.
        /// </summary>
        public const int DefaultPlayerCustomIdBelow = 100;

        /// <summary>
        /// The name (lower case) that, entered as the player's name, gives the easter-egg trader.
        /// </summary>
        public const string EasterEggKingArthur = "king arthur";

        /// <summary>
        /// The easter-egg trader; the same id is the Katching Moment skill, whose buff
        /// GetMajotTradeBuffAmount reads.
        /// </summary>
        public const int KingArthurRewardTraderId = 105;

        /// <summary>
        /// The PlayerPrefs key that marks the first default of a lend as seen.
        /// </summary>
        public const string FirstDefaultRate = "first_default_rate";

        /// <summary>
        /// The private setter stops outside reassignment, but callers receive the array itself and
        /// can still change its elements.
        /// </summary>
        public string[] EasterEggNameList { get; private set; }

        /// <summary>
        /// A queue hands its records back oldest first.
        /// </summary>
        public Queue<UserNewsRecord> NewsRecordQueue { get; private set; }

        // Caches, filled on first use by the properties of the other parts.
        private List<Achievement> _AchievementList;
        /// <summary>
        /// Each int key holds a list of user traders; reading a missing key through the indexer
        /// throws KeyNotFoundException, so lookups need TryGetValue or ContainsKey.
        /// </summary>
        private Dictionary<int, List<UserTrader>> _activeUserTraderByWorldMapDictionary;
        private bool _adsEabled;
        private Mail _adsGemMail;
        private List<UserTrader> _allActiveUserTraderList;
        /// <summary>
        /// Each string key holds a HashSet, so an id added twice under one key is kept once.
        /// </summary>
        private Dictionary<string, HashSet<int>> _allEventItemId;
        private Dictionary<QuestType, List<int>> _availQuestDictionary;
        private List<int> _availUserInvestorIdList;
        private List<BubbleText> _BubbleTextList;
        private Translation.Language _currentLang;
        private UserQuest _currentQuest;
        private CurrentUserInvestor _currentUserInvestor;
        private IEnumerable<DailyBonus> _dailyBonusList;
        private Dictionary<int, SkillData> _decorateSkillIdDictionary;
        private Dictionary<int, Decoration> _decorationDictionary;
        private Dictionary<int, int> _decorationThemeItemCountDictionary;
        private Dictionary<int, DefaultPeriodContainer> _defaultPeriodDictionary;
        private Dictionary<int, TraderInvestment> _traderInvestmentDictionary;
        private Dictionary<int, List<UserTraderInvestment>> _worldToUserTraderInvestmentDictionary;
        /// <summary>
        /// Two string keys lead to a list of ids, as in _playerCustomTypeToGenderDictionary below;
        /// both levels must be found before the inner list can be indexed.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<int>>> _defaultPlayerCustom;
        private bool _enableNpc;
        private Dictionary<int, EventData> _eventDataDictionary;
        private LendChartPattern _firstPattern;
        private List<HistoricalDefaultConfig> _historicalDefaultConfigList;
        private InitialConfig _InitialConfig;
        private Dictionary<int, InterestDefaultConfigContainer> _interestDefaultDictionary;
        private Dictionary<int, Investor> _investorDictionary;
        private Dictionary<int, LendChartPatternContainer> _lendChartPatternDictionary;
        private Dictionary<int, LenderClassTypeUnlock> _lenderClassDictionary;
        private Dictionary<int, LenderConfigContainer> _lenderConfigDictionary;
        private Dictionary<int, Lender> _lenderDictionary;
        private Dictionary<int, LenderRefresh> _lenderRefreshDictionary;
        private List<int> _lockedQuestList;
        private List<Mail> _MailList;
        private Dictionary<string, List<Skill>> _mapSkillListDicitonary;
        private Dictionary<string, List<Skill>> _mapSkillToDisplayLocationDictionary;
        private int _maxInterestPrice;
        private int _maxLendPopularity;
        private int _minInterestPrice;
        private List<NewsConfig> _NewsConfigList;
        private List<News> _NewsList;
        private List<UserTrader> _ownedList;
        /// <summary>
        /// An ObservableCollection raises change events when items are added, removed or replaced,
        /// so bound views follow it; assigning a new collection to the field raises nothing.
        /// </summary>
        private ObservableCollection<UserPlayerInvestment> _OwnedPlayerInvestmentList;
        private Dictionary<int, PlayerCustom> _playerCustomDictionary;
        private Dictionary<string, Dictionary<string, List<int>>> _playerCustomTypeToGenderDictionary;
        private string _playerGender;
        private List<PlayerInvestment> _PlayerInvestmentList;
        private List<PlayerInvestmentPattern> _PlayerInvestmentPatternList;
        private List<PoliceConfig> _PoliceConfigList;
        private List<int> _premiumTraderIdList;
        private Dictionary<int, Skill> _skillDictionary;
        private List<SkillUpgrade> _SkillUpgradeList;
        private Dictionary<int, TapEventNew> _tapEventNewDictionary;
        private List<TraderDialog> _TraderDialogList;
        private Dictionary<int, Trader> _traderDictionary;
        private List<TraderGetcha> _TraderGetchaList;
        private Dictionary<int, Dictionary<int, List<int>>> _traderGetchaWorldToRankIdDictionary;
        private Dictionary<int, int> _traderIdToUserTraderIdDictionary;
        private List<TraderInvestmentConfig> _TraderInvestmentConfigList;
        private List<TraderInvestment> _TraderInvestmentList;
        private bool _TraderNeverSleep;
        /// <summary>
        /// Three int keys deep; a lookup has to find each level in turn before it reaches the
        /// TraderUpgrade at the bottom.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<int, TraderUpgrade>>> _traderUpgradeDictionary;
        private Dictionary<string, TranslationData> _translationNewDictionary;
        private Dictionary<string, Dictionary<string, int>> _unlockAchievementPlayerCustomDictionary;
        /// <summary>
        /// Each string key has a queue, so its ids come out in the order they went in.
        /// </summary>
        private Dictionary<string, Queue<int>> _unlockMaxCoinPlayerCustom;
        private List<UserAchievement> _UserAchievementList;
        private List<UserBuff> _UserBuffList;
        private List<UserDecoration> _UserDecorationList;
        private Dictionary<int, UserDecorationTrader> _userDecorationTraderDictionary;
        private Dictionary<int, List<UserDecorationType>> _userDecorationTypeDictionary;
        private List<UserInvestmentRecord> _UserInvestmentRecordList;
        private Dictionary<int, UserInvestor> _userInvestorDictionary;
        private Dictionary<int, UserLendChart> _userLendChartDictionary;
        private Dictionary<int, UserLender> _userLenderDictionary;
        private Dictionary<int, UserLendRecord> _userLendRecordDictionary;
        private Dictionary<int, UserMail> _userMailDictionary;
        private List<UserNewsRecord> _UserNewsRecordList;
        private Dictionary<int, UserPlayerCustom> _userPlayerCustomDictionary;
        private List<UserPlayerInvestment> _UserPlayerInvestmentList;
        private Dictionary<int, UserPolice> _userPoliceDictionary;
        private Dictionary<int, UserQuest> _userQuestDictionary;
        private Dictionary<int, UserRecommendTrader> _userRecommendTraderDictionary;
        private Dictionary<int, UserSkill> _userSkillDictionary;
        private Dictionary<int, UserTrader> _userTraderDictionary;
        private Dictionary<int, UserTraderLevel> _userTraderLevelDictionary;
        /// <summary>
        /// Like _OwnedPlayerInvestmentList, an ObservableCollection: item changes notify listeners,
        /// but replacing the whole collection in this field does not.
        /// </summary>
        private ObservableCollection<UserTrader> _UserTraderList;
        private Dictionary<string, UserTutorial> _UserTutorialDictionary;
        /// <summary>
        /// Despite its name this is a Dictionary from int to SkillData, not a set, so each key
        /// carries a value.
        /// </summary>
        private Dictionary<int, SkillData> _wearContainSkillIdSet;
        private Dictionary<string, int> _wearedDictionary;
        private Dictionary<int, List<TraderInvestment>> _worldTraderInvestmentDictionary;
        private Dictionary<int, Dictionary<int, UserSkill>> _worldUserSkillDictionary;
        private Dictionary<int, List<UserTraderSpot>> _worldUserTraderSpotDictionary;

        // The bonus sums: UpdateTraderSkillAmount adds them up in the fields without the
        // underscore, then publishes them to the underscored fields that the getters read.
        private Dictionary<int, float> earningAddAmount, _earningAddAmount;
        /// <summary>
        /// UpdateTraderSkillAmount runs after a skill level is bought, a timed skill starts, all
        /// skills are refreshed or a skill timer changes state, so these sums follow each change of
        /// skill state; when UpgradeUserSkill buys nothing it returns before that call.
        /// </summary>
        private Dictionary<int, float> groupEarningAddAmount, _groupEarningAddAmount;
        private Dictionary<int, float> accuracyAddAmount, _accuracyAddAmount;
        private Dictionary<int, float> groupAccuracyAddAmount, _groupAccuracyAddAmount;
        private Dictionary<int, float> learningAddAmount, _learningAddAmount;
        private Dictionary<int, float> tradingLearningAddAmount, _tradingLearningAddAmount;
        private Dictionary<int, float> groupTradingLearningAddAmount, _groupTradingLearningAddAmount;
        private float coinTapAddAmount, _coinTapAddAmount;
        private float gemTradingChanceIncrease, _gemTradingChanceIncrease;
        private float giftBoxAddAmount, _giftBoxAddAmount;
        private float groupTraderUpgradeCoinReduce, _groupTraderUpgradeCoinReduce;
        /// <summary>
        /// GetGroupFrenzyChanceAmount returns GrpFrenzyChanceAddAmount unchanged, adding no limit
        /// of its own.
        /// </summary>
        private float grpFrenzyChanceAddAmount, _grpFrenzyChanceAddAmount;
        private float grpMarginalBorrowAddAmount, _grpMarginalBorrowAddAmount;
        private float grpMarginalTradeCooldownReduceAmount, _grpMarginalTradeCooldownReduceAmount;
        private float grpPoliceBribeChanceAmount, _grpPoliceBribeChanceAmount;
        /// <summary>
        /// GetGroupTraderJailTimeReduceSkillAmount returns GrpTraderJailTimeReduce as it stands.
        /// </summary>
        private float grpTraderJailTimeReduce, _grpTraderJailTimeReduce;
        /// <summary>
        /// ActivePlayerSkill runs a skill for (int)(Duration * (1 - PlayerSkillTimeReduceAmount)):
        /// a duration of 60 at 0.25 gives 45, 45 at 0.3 gives 31.5 cut down to 31, and a reduction
        /// of 1 or more gives 0 or less.
        /// </summary>
        private float playerSkillTimeReduceAmount, _playerSkillTimeReduceAmount;
        private float tapEventCooldownReduceAmount, _tapEventCooldownReduceAmount;
        /// <summary>
        /// The one integer sum among the single-value bonuses; the others here are float.
        /// </summary>
        private int tapEventDurationAddAmount, _tapEventDurationAddAmount;
        private float traderChanceAddAmount, _traderChanceAddAmount;

        // Locks, made by the constructor.
        private object _achievementLock, _buffLock, _currencyLock, _dbLock, _mailLock, _npcLock;
        /// <summary>
        /// _playerSkillLock guards skill upgrades, activations, refreshes and the per-second
        /// countdown in the skill part. Each of these releases it before calling
        /// UpdateTraderSkillAmount or TriggerBuffChanged, while an upgrade checks and spends
        /// currency with the lock still held.
        /// </summary>
        private object _playerInvestmentLock, _playerLock, _playerSkillLock, _statsLock;
        private object _traderInvestmentLock, _traderSleepLock, _tutorialLock, gameProgressLock;

        // Which timed features run; UpdateEnableFlags sets them from the tutorial's progress.
        private bool _enableMail, _enableNews, _enableTapEvent, _enableTraderRecommend;

        /// <summary>
        /// True while the player holds a finger on the boss; the holding skill pays then.
        /// </summary>
        private bool _fingerDown;

        /// <summary>
        /// What the holding skill pays each time its cool-down runs out.
        /// </summary>
        private int _currentCoinHold;

        private long _dailyBonustimestamp;
        private long _indexChartMax, _indexChartMin;
        private int _initTime;
        private int _lastBuyRecommendTraderId;
        /// <summary>
        /// A pair of bounds held as two separate ints.
        /// </summary>
        private int _minTapSequence, _maxTapSequence;
        private int _startRandomIndex, _startRandomLenderIndex;
    }
}
