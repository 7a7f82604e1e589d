/*
 * Keeps lazily loaded caches of index companies, chart patterns, recommendation configs and trader
 * configs, and uses them to build and advance a 20-point index chart per map, to move each
 * company's offer through its states after chart refreshes and cool-downs, and to turn boss taps
 * into coin, learning, gem and token rewards. The chart bounds and the pattern-to-type map are
 * filled only as a side effect of reading IndexChartPatternDict, so every path that uses them
 * reads that property first. Trader configs are chosen by the number of traders at work, using a
 * list sorted by that count.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TTB.Business;
using TTB.Models;

namespace TTB.Services
{
    /// <summary>
    /// The index chart of the Spooky map (20 points moved by chart patterns, companies offering
    /// high/low trades on it), the boss taps, and the trader configs.
    /// </summary>
    public partial class UserService
    {
        private List<IndexCompany> _indexCompanyList;
        private List<UserIndexCompany> _userIndexCompanyList;
        private ObservableCollection<UserIndexCompany> _investedIndexCompanyList;
        private Dictionary<int, UserIndexChart> _userIndexChartDict;
        private Dictionary<int, List<IndexChartPattern>> _indexChartPatternDict;
        private Dictionary<int, string> _indexChartPatternToTypeDict;
        private Dictionary<int, IndexRecommendationConfig> _indexRecommendationDict;
        private List<TraderConfig> _traderConfigList;
        /// <summary>
        /// Raised by one on every boss tap in TapCoin.
        /// </summary>
        private int _tapCountThisSecond;
        /// <summary>
        /// Taps counted toward the next learning point; reset to 0 whenever a point is paid.
        /// </summary>
        private int _learningTapCount;
        /// <summary>
        /// The number of taps the current learning point needs; 0 means no target has been drawn
        /// yet, so the next tap draws one.
        /// </summary>
        private int _learningTapTarget;

        [Preload]
        public List<IndexCompany> IndexCompanyList
        {
            get
            {
                if (_indexCompanyList == null)
                {
                    // Sorted by Sequence once, and the same list is returned on every later read.
                    _indexCompanyList = IndexCompanyDao.GetAll().OrderBy(x => x.Sequence).ToList();
                }
                return _indexCompanyList;
            }
        }

        /// <summary>
        /// The player's record of each index company, made for every company on first use.
        /// </summary>
        public List<UserIndexCompany> UserIndexCompanyList
        {
            get
            {
                if (_userIndexCompanyList == null)
                {
                    _userIndexCompanyList = UserIndexCompanyDao.GetAll().ToList();
                    // Any company that has no player record yet gets one in the "Idle" state; it
                    // is written through Create before it joins the cached list, so the database
                    // and the cache hold the same records.
                    foreach (var indexCompany in IndexCompanyList.Where(x => _userIndexCompanyList.All(y => y.IndexCompanyId != x.IndexCompanyId)))
                    {
                        var userIndexCompany = new UserIndexCompany { IndexCompanyId = indexCompany.IndexCompanyId, State = "Idle" };
                        UserIndexCompanyDao.Create(userIndexCompany);
                        _userIndexCompanyList.Add(userIndexCompany);
                    }
                    // Links every record, loaded or new, to its company definition and its current
                    // offer; either link stays null when no matching company or config id exists.
                    foreach (var userIndexCompany in _userIndexCompanyList)
                    {
                        userIndexCompany.IndexCompany = IndexCompanyList.FirstOrDefault(x => x.IndexCompanyId == userIndexCompany.IndexCompanyId);
                        userIndexCompany.CurrentIndexRecommendation = GetIndexRecommendationConfig(userIndexCompany.CurrentIndexRecommendationId);
                    }
                }
                return _userIndexCompanyList;
            }
        }

        /// <summary>
        /// The companies the player holds lots of.
        /// </summary>
        public ObservableCollection<UserIndexCompany> InvestedIndexCompanyList
        {
            get
            {
                if (_investedIndexCompanyList == null)
                {
                    // Built once from the companies holding at least one lot; this getter never
                    // rebuilds it, so later changes to OwnedLots do not change its contents here.
                    _investedIndexCompanyList = new ObservableCollection<UserIndexCompany>(UserIndexCompanyList.Where(x => x.OwnedLots > 0));
                }
                return _investedIndexCompanyList;
            }
        }

        private Dictionary<int, List<IndexChartPattern>> IndexChartPatternDict
        {
            get
            {
                if (_indexChartPatternDict == null)
                {
                    var patterns = IndexChartPatternDao.GetAll().ToList();
                    // Rows are grouped by PatternId, so one pattern has one row per index price it
                    // defines.
                    _indexChartPatternDict = patterns.GroupBy(x => x.PatternId).ToDictionary(x => x.Key, x => x.ToList());
                    // A pattern's type is taken from its first row, so every row of a pattern is
                    // expected to share one PatternType.
                    _indexChartPatternToTypeDict = _indexChartPatternDict.ToDictionary(x => x.Key, x => x.Value.First().PatternType);
                    // The highest and lowest IndexPrice over all rows become the bounds that
                    // GenerateNextIndextPoint clamps to.
                    _indexChartMax = patterns.Max(x => x.IndexPrice);
                    _indexChartMin = patterns.Min(x => x.IndexPrice);
                }
                return _indexChartPatternDict;
            }
        }

        public Dictionary<int, string> IndexChartPatternToTypeDict
        {
            get
            {
                // Read only to force the load above, which fills the field returned next.
                var load = IndexChartPatternDict;
                return _indexChartPatternToTypeDict;
            }
        }

        public float IndexChartMax
        {
            get
            {
                var load = IndexChartPatternDict;
                return _indexChartMax;
            }
        }

        public float IndexChartMin
        {
            get
            {
                var load = IndexChartPatternDict;
                return _indexChartMin;
            }
        }

        private Dictionary<int, IndexRecommendationConfig> IndexRecommendationDict
        {
            get
            {
                if (_indexRecommendationDict == null)
                {
                    _indexRecommendationDict = IndexRecommendationConfigDao.GetAll().ToDictionary(x => x.IndexRecommendationConfigId);
                    foreach (var recommendation in _indexRecommendationDict.Values)
                    {
                        recommendation.IndexCompany = IndexCompanyList.FirstOrDefault(x => x.IndexCompanyId == recommendation.IndexCompanyId);
                    }
                }
                return _indexRecommendationDict;
            }
        }

        public IndexRecommendationConfig GetIndexRecommendationConfig(int indexRecommendationConfigId)
        {
            IndexRecommendationConfig recommendation;
            // For an unknown id TryGetValue leaves recommendation null, so callers receive null
            // instead of an exception.
            IndexRecommendationDict.TryGetValue(indexRecommendationConfigId, out recommendation);
            return recommendation;
        }

        /// <summary>
        /// The offers a company can make while the index stands at indexTradingPrice.
        /// </summary>
        public List<IndexRecommendationConfig> GetIndexRecommendationList(int indexCompanyId, long indexTradingPrice)
        {
            // Prices must match exactly; when no offer is set for this price the list is empty.
            return IndexRecommendationDict.Values.Where(x => x.IndexCompanyId == indexCompanyId && x.IndexTradingPrice == indexTradingPrice).ToList();
        }

        public Dictionary<int, UserIndexChart> UserIndexChartDict
        {
            get
            {
                if (_userIndexChartDict == null)
                {
                    // Keyed by map, so the table holds at most one chart per map.
                    _userIndexChartDict = UserIndexChartDao.GetAll().ToDictionary(x => x.WorldMapId);
                }
                return _userIndexChartDict;
            }
        }

        /// <summary>
        /// The index chart of a map (0: the current map), made and filled on first request.
        /// </summary>
        public UserIndexChart GetUserIndexChart(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }
            UserIndexChart userIndexChart;
            if (!UserIndexChartDict.TryGetValue(worldMapId, out userIndexChart))
            {
                userIndexChart = new UserIndexChart { WorldMapId = worldMapId, LastUpdateTime = CurrentGameTime };
                // refreshCount 0 with saveNow false: CurrentPattern is still 0, so the whole chart
                // is drawn from scratch, and the row is written by Create on the next line rather
                // than by Save.
                UpdateUserIndexChart(userIndexChart, 0, false);
                UserIndexChartDao.Create(userIndexChart);
                UserIndexChartDict[worldMapId] = userIndexChart;
            }
            return userIndexChart;
        }

        /// <summary>
        /// The next index point after prevPoint under the chart's pattern; when the pattern has
        /// run its count, another pattern takes over (never two stable ones in a row).
        /// </summary>
        public long GenerateNextIndextPoint(long prevPoint, UserIndexChart userIndexChart)
        {
            // The current pattern's row for this price, or the row at the pattern's nearest price.
            var pattern = GetIndexChartPattern(userIndexChart.CurrentPattern, prevPoint);
            // When the current pattern has used up its count, a different pattern is drawn; after
            // a stable pattern only non-stable ones qualify. If nothing qualifies, the current
            // pattern stays and its count restarts.
            if (userIndexChart.RemainPatternCount <= 0)
            {
                var stable = pattern.PatternType == IndexChartPatternType.Stable;
                var candidates = IndexChartPatternDict.Keys.Where(x => x != userIndexChart.CurrentPattern
                    && (!stable || IndexChartPatternToTypeDict[x] != IndexChartPatternType.Stable)).ToList();
                if (candidates.Count > 0)
                {
                    userIndexChart.CurrentPattern = candidates[UnityEngine.Random.Range(0, candidates.Count)];
                }
                pattern = GetIndexChartPattern(userIndexChart.CurrentPattern, prevPoint);
                userIndexChart.RemainPatternCount = pattern.PatternCount;
            }
            // Each generated point uses up one step of the pattern, including the step that
            // started it.
            userIndexChart.RemainPatternCount--;
            // A draw at or below PriceFlatChance repeats the previous point.
            if (UnityEngine.Random.Range(0f, 1f) <= pattern.PriceFlatChance)
            {
                return prevPoint;
            }
            // The move is a whole number of units: with ChangePriceUnit 5 and MaxUnitChange 3 it
            // is 5, 10 or 15, because the int Range excludes its upper bound.
            var change = pattern.ChangePriceUnit * UnityEngine.Random.Range(1, pattern.MaxUnitChange + 1);
            var next = UnityEngine.Random.Range(0f, 1f) <= pattern.PriceRiseChance ? prevPoint + change : prevPoint - change;
            // Clamped between the lowest and highest prices in the pattern table, so the chart
            // never leaves that range.
            return System.Math.Max(_indexChartMin, System.Math.Min(_indexChartMax, next));
        }

        /// <summary>
        /// The row of a pattern for the price; the pattern's nearest price when none matches.
        /// </summary>
        private IndexChartPattern GetIndexChartPattern(int patternId, long price)
        {
            var rows = IndexChartPatternDict[patternId];
            // For example, with rows at 100 and 120 a price of 112 takes the 120 row (distance 8
            // against 12); on a tie, OrderBy keeps the row that comes first.
            return rows.FirstOrDefault(x => x.IndexPrice == price) ?? rows.OrderBy(x => System.Math.Abs(x.IndexPrice - price)).First();
        }

        /// <summary>
        /// Keeps 20 points: a new chart starts at the first pattern's price; a refresh moves the
        /// points left by refreshCount and draws new ones at the end.
        /// </summary>
        public void UpdateUserIndexChart(UserIndexChart userIndexChart, int refreshCount = 1, bool saveNow = true)
        {
            // Pattern 0 marks a chart that has never been filled.
            if (userIndexChart.CurrentPattern == 0)
            {
                // Starts from the first row of the first group in the dictionary's order; that
                // row's price becomes point 0.
                var first = IndexChartPatternDict.Values.First().First();
                userIndexChart.CurrentPattern = first.PatternId;
                userIndexChart.SetIndexPointValue(0, first.IndexPrice);
                // Each of points 1 to 19 is drawn from the point before it, so the chart forms one
                // continuous walk.
                for (int i = 1; i < 20; i++)
                {
                    userIndexChart.SetIndexPointValue(i, GenerateNextIndextPoint(userIndexChart.GetIndexPointValue(i - 1), userIndexChart));
                }
            }
            else
            {
                // Shifts left by refreshCount and draws new points at the tail. With refreshCount
                // 3, points 0–16 take the old 3–19, and points 17–19 are each drawn from the
                // already updated point before them.
                for (int i = 0; i < 20; i++)
                {
                    userIndexChart.SetIndexPointValue(i, i + refreshCount < 20
                        ? userIndexChart.GetIndexPointValue(i + refreshCount)
                        : GenerateNextIndextPoint(userIndexChart.GetIndexPointValue(i - 1), userIndexChart));
                }
            }
            // Restarts the countdown to the next refresh every time the chart changes.
            userIndexChart.RemainRefreshTime = GeneralConfig.IndexChartRefreshInterval;
            if (saveNow)
            {
                UserIndexChartDao.Save(userIndexChart);
            }
        }

        /// <summary>
        /// After a chart refresh: a bought offer counts down to its result, fixed at the index
        /// price then; an idle company gets a new offer for the current price.
        /// </summary>
        public void UpdateUserIndexRecommendations(int refreshCount, UserIndexChart userIndexChart)
        {
            // Locked companies are skipped completely.
            foreach (var userIndexCompany in UserIndexCompanyList.Where(x => x.IsUnlocked))
            {
                if (userIndexCompany.OwnedLots > 0)
                {
                    // Counted down but clamped at 0, so a refresh that covers several steps cannot
                    // push the count below zero.
                    userIndexCompany.RemainRefreshCount = System.Math.Max(0, userIndexCompany.RemainRefreshCount - refreshCount);
                    // A ResultIndexPrice of 0 means no result has been fixed yet, so the result is
                    // set only once, at the chart's current price when the countdown ends.
                    if (userIndexCompany.RemainRefreshCount == 0 && userIndexCompany.ResultIndexPrice == 0)
                    {
                        userIndexCompany.ResultIndexPrice = userIndexChart.ChartIndexCurrent;
                        userIndexCompany.State = "CanClaim";
                    }
                    UserIndexCompanyDao.Save(userIndexCompany);
                }
                else if (userIndexCompany.State == "Idle" || userIndexCompany.CurrentIndexRecommendation == null)
                {
                    if (userIndexCompany.State != "Cooldown")
                    {
                        GenerateNextIndexRecommendation(userIndexCompany, userIndexChart.ChartIndexCurrent);
                    }
                }
            }
            // Flipped, not set, so every call changes the value.
            userIndexChart.TriggerRefreshOffer = !userIndexChart.TriggerRefreshOffer;
        }

        /// <summary>
        /// A company cooling down after a claim makes a new offer when the cool-down ends.
        /// </summary>
        public void UpdateUserIndexRecommendationCooldowns(int time, UserIndexChart userIndexChart)
        {
            foreach (var userIndexCompany in UserIndexCompanyList.Where(x => x.State == "Cooldown"))
            {
                // time is subtracted directly; once the result reaches zero or less it is clamped
                // to 0 and an offer is made at the current chart price.
                userIndexCompany.CooldownRemainTime -= time;
                if (userIndexCompany.CooldownRemainTime <= 0)
                {
                    userIndexCompany.CooldownRemainTime = 0;
                    GenerateNextIndexRecommendation(userIndexCompany, userIndexChart.ChartIndexCurrent);
                }
            }
            // Flipped on each call, like TriggerRefreshOffer.
            userIndexChart.TriggerRefreshOfferRemainTime = !userIndexChart.TriggerRefreshOfferRemainTime;
        }

        /// <summary>
        /// A tap on the boss pops the coin tap's coins, which the player's figure pays out; while
        /// Katching Moment is active they are paid with KatchingMomentBuff.
        /// </summary>
        private void TapCoin()
        {
            _tapCountThisSecond++;
            // Katching Moment replaces the normal coin tap multiplier while it is active.
            var buff = IsUserSkillActive(KingArthurRewardTraderId) ? KatchingMomentBuff : CoinTapBuff;
            // Truncated to an int: an Amount of 10 with a multiplier of 1.5 pops 15 coins.
            UserPlayer.PopEarnCoin = (int)(CoinTap.CurrentSkillUpgrade.Amount * buff);
            TaskFullfill(TaskId.GetBossTap);
            UpdateAchievementAmount(AchievementType.TapCount, 1);
        }

        /// <summary>
        /// Every few taps (a number between the config's bounds) pay a learning point.
        /// </summary>
        public void UpdateLearningTapCount()
        {
            if (_learningTapTarget <= 0)
            {
                // Drawn from min to max inclusive, which is why one is added to the exclusive int
                // upper bound; with 5 and 8 the target is 5, 6, 7 or 8.
                _learningTapTarget = UnityEngine.Random.Range(GeneralConfig.LearningTapCountMin, GeneralConfig.LearningTapCountMax + 1);
            }
            _learningTapCount++;
            if (_learningTapCount >= _learningTapTarget)
            {
                _learningTapCount = 0;
                // Clearing the target makes the next tap draw a new one.
                _learningTapTarget = 0;
                UserPlayer.TriggerPopLearning = 1;
            }
        }

        private TapSequence GetTapSequence(int sequence)
        {
            // Reads and sorts every row on each call, and stores the lowest and highest sequences
            // as a side effect.
            var list = TapSequenceDao.GetAll().OrderBy(x => x.Sequence).ToList();
            _minTapSequence = list.First().Sequence;
            _maxTapSequence = list.Last().Sequence;
            sequence = System.Math.Max(_minTapSequence, System.Math.Min(_maxTapSequence, sequence));
            // The requested sequence is clamped into the table's range, and the first row at or
            // above it is chosen. With rows 1, 2 and 5, a request for 3 gives row 5, and a request
            // for 9 is clamped to 5.
            return list.First(x => x.Sequence >= sequence);
        }

        /// <summary>
        /// Draws the number of taps the next gem reward takes, from the player's tap sequence.
        /// </summary>
        public void ResetGemTapCount()
        {
            var tapSequence = GetTapSequence(UserData.RewardGemSeq);
            UserData.CurrentGemTapCount = 0;
            // Inclusive range, the same as the learning tap target.
            UserData.RewardGemTapCount = UnityEngine.Random.Range(tapSequence.GemMinTapCount, tapSequence.GemMaxTapCount + 1);
            UserDataDao.Save(UserData);
        }

        public void ResetTokenTapCount()
        {
            var tapSequence = GetTapSequence(UserData.RewardTokenSeq);
            UserData.CurrentTokenTapCount = 0;
            UserData.RewardTokenTapCount = UnityEngine.Random.Range(tapSequence.TokenMinTapCount, tapSequence.TokenMaxTapCount + 1);
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Counts a tap toward the gem reward; reaching it pops the sequence's gems (the player's
        /// figure pays them), moves to the next sequence and draws the next target.
        /// </summary>
        public void UpdateGemTapCount()
        {
            // A target of 0 or less means none has been drawn, so one is drawn before this tap is
            // counted.
            if (UserData.RewardGemTapCount <= 0)
            {
                ResetGemTapCount();
            }
            UserData.CurrentGemTapCount++;
            if (UserData.CurrentGemTapCount >= UserData.RewardGemTapCount)
            {
                var tapSequence = GetTapSequence(UserData.RewardGemSeq);
                UserPlayer.TriggerPopGem = tapSequence.GemRewardAmount;
                // The next sequence follows the row actually used; after the last row the clamp in
                // GetTapSequence keeps returning that last row.
                UserData.RewardGemSeq = tapSequence.Sequence + 1;
                ResetGemTapCount();
            }
            // Saved even when no reward was paid, so the tap count persists.
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Counts taps toward the token reward in the same way as UpdateGemTapCount, using the
        /// token counters and the row's token amounts.
        /// </summary>
        public void UpdateTokenTapCount()
        {
            if (UserData.RewardTokenTapCount <= 0)
            {
                ResetTokenTapCount();
            }
            UserData.CurrentTokenTapCount++;
            if (UserData.CurrentTokenTapCount >= UserData.RewardTokenTapCount)
            {
                var tapSequence = GetTapSequence(UserData.RewardTokenSeq);
                UserPlayer.TriggerPopToken = tapSequence.TokenRewardAmount;
                UserData.RewardTokenSeq = tapSequence.Sequence + 1;
                ResetTokenTapCount();
            }
            UserDataDao.Save(UserData);
        }

        [Preload]
        public List<TraderConfig> TraderConfigList
        {
            get
            {
                if (_traderConfigList == null)
                {
                    // Sorted by ActiveTraderCount, which the LastOrDefault in
                    // GetTraderConfigByTraderCount depends on.
                    _traderConfigList = TraderConfigDao.GetAll().OrderBy(x => x.ActiveTraderCount).ToList();
                }
                return _traderConfigList;
            }
        }

        /// <summary>
        /// The config of the largest trader count not above count.
        /// </summary>
        public TraderConfig GetTraderConfigByTraderCount(int count)
        {
            // With configs for counts 0, 3 and 6, a count of 4 returns the 3 config; a count below
            // every threshold falls back to the first, smallest config.
            return TraderConfigList.LastOrDefault(x => x.ActiveTraderCount <= count) ?? TraderConfigList.First();
        }

        /// <summary>
        /// The config for the number of traders at work on the current map.
        /// </summary>
        public TraderConfig GetCurrentTraderConfig(bool changeWorld = false)
        {
            // The count is the number of entries GetActiveUserTraderList returns for map 0, with
            // changeWorld passed through to it.
            return GetTraderConfigByTraderCount(GetActiveUserTraderList(0, changeWorld).Count);
        }
    }
}
