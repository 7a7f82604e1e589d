/*
 * Simulates an index price chart together with per-company trade recommendations, and counts for
 * each recommendation how often the recorded result price reaches its target. The constructor
 * builds lookup dictionaries from the patterns, companies and recommendation configs, then fills
 * an initial 20-point chart. Each ProgressChart call moves the chart one step and lets
 * UpdateUserIndexRecommendations count down or reassign each company's recommendation at the
 * current price. It then buys for companies with no lots or a claimed result, and claims those
 * whose countdown has reached zero. Buys and claims feed SimulationResultDict, which
 * CanFinishSimulation checks against a 100-session floor and PrintResult writes out; all of this
 * state lives on the instance and is changed in place.
 */
using TTB.Business;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TTB.Services
{
    public class IndexChartSimulator
    {
        /// <summary>
        /// Kept in input order, because UpdateUserIndexChart takes its first entry as the starting
        /// pattern and price.
        /// </summary>
        public IEnumerable<IndexChartPattern> IndexChartPatternList;

        public IndexChartSimulator(IEnumerable<IndexCompany> allCompanies, IEnumerable<IndexChartPattern> allPatterns,
            IEnumerable<IndexRecommendationConfig> allRecommendations)
        {
            // ToDictionary throws on duplicate company ids, and every company starts unlocked so
            // all of them take part.
            IndexCompanyDict = allCompanies.ToDictionary(x => x.IndexCompanyId);
            UserIndexCompanyList = allCompanies.Select(x => new UserIndexCompany()
            {
                IndexCompanyId = x.IndexCompanyId,
                IndexCompany = x,
                IsUnlocked = true,
            }).ToList();
            IndexChartPatternList = allPatterns;
            // Entries sharing a PatternId form one pattern, holding one entry per price level.
            IndexChartPatternDict = allPatterns.GroupBy(x => x.PatternId)
                .ToDictionary(x => x.Key, x => x.ToList());
            // A pattern's type is read from its first entry only.
            IndexChartPatternToTypeDict = new Dictionary<int, string>();
            foreach (var item in IndexChartPatternDict.Keys)
            {
                IndexChartPatternToTypeDict.Add(item, IndexChartPatternDict[item].First().PatternType);
            }

            // These global bounds are what ClampIndexValue enforces; Max and Min throw if there
            // are no patterns.
            IndexChartMax = allPatterns.Max(x => x.IndexPrice);
            IndexChartMin = allPatterns.Min(x => x.IndexPrice);

            IndexRecommendationDict = allRecommendations.ToDictionary(x => x.IndexRecommendationConfigId);
            // Two-level lookup, company id then trading price, giving the candidates
            // GenerateNextIndexRecommendation picks from.
            IndexCompanyToIndexPriceToRecommendationDict = allRecommendations.GroupBy(x => x.IndexCompanyId)
                .ToDictionary(x => x.Key,
                    x => x.GroupBy(y => y.IndexTradingPrice).ToDictionary(z => z.Key, z => z.ToList()));
            IndexPriceToRecommendationDict = allRecommendations.GroupBy(x => x.IndexTradingPrice).ToDictionary(x => x.Key,
                x => x.ToList());

            // One zeroed counter per recommendation id; CountSession and CountResult index into it
            // and need the id to be present.
            SimulationResultDict = allRecommendations.GroupBy(x => x.IndexRecommendationConfigId)
                .ToDictionary(x => x.Key, x => new IndexPriceSumulationResult());

            UserIndexChart = new UserIndexChart();
            // When the new chart's CurrentPattern is 0, this builds all 20 points from the first
            // pattern.
            UpdateUserIndexChart(UserIndexChart);

            DebugText = string.Empty;
        }

        public long IndexChartMax { get; set; }

        public long IndexChartMin { get; set; }

        public Dictionary<int, List<IndexChartPattern>> IndexChartPatternDict { get; set; }

        public Dictionary<int, string> IndexChartPatternToTypeDict { get; set; }

        public Dictionary<long, List<IndexRecommendationConfig>> IndexPriceToRecommendationDict { get; set; }

        public Dictionary<int, Dictionary<long, List<IndexRecommendationConfig>>>
            IndexCompanyToIndexPriceToRecommendationDict { get; set; }

        public Dictionary<int, IndexRecommendationConfig> IndexRecommendationDict { get; set; }

        public List<UserIndexCompany> UserIndexCompanyList { get; set; }

        public Dictionary<int, IndexCompany> IndexCompanyDict { get; set; }

        public Dictionary<int, IndexPriceSumulationResult> SimulationResultDict { get; set; }

        public string DebugText { get; set; }

        public UserIndexChart UserIndexChart { get; set; }

        public void ProgressChart()
        {
            UpdateUserIndexChart(UserIndexChart);
            // Runs before the loop so that a company with no lots has a fresh recommendation, and
            // a finished countdown has its result price, before the buy and claim checks read that
            // state.
            UpdateUserIndexRecommendations(1, UserIndexChart.ChartIndexCurrent);

            foreach (var item in UserIndexCompanyList)
            {
                // With TargetPriceRefreshCount 3, a company buys on the step it gets its
                // recommendation and counts 3, 2, 1, 0 over the next three steps. On the third it
                // records the price and is claimed, and on the step after that it gets a new
                // recommendation and buys again.
                if (item.OwnedLots == 0 || item.IsClaimed)
                {
                    SimulateBuyOffer(item);
                }
                else if (item.RemainRefreshCount == 0 && !item.IsClaimed)
                {
                    SimulateClaimOffer(item);
                }
            }
        }

        /// <summary>
        /// Looks up the current pattern's entry for exactly this price, so First throws if a
        /// pattern lacks an entry at a reachable price; this holds for any pattern that may be
        /// switched to as well.
        /// </summary>
        private long GenerateNextIndextPoint(long currentValue, UserIndexChart userIndexChart)
        {
            var chosenConfig = IndexChartPatternDict[userIndexChart.CurrentPattern]
                .Where(x => x.IndexPrice == currentValue).First();

            // When the step count is used up, a different pattern is chosen, and after a Stable
            // pattern other Stable ones are excluded, so two Stable patterns never follow each
            // other.
            if (userIndexChart.RemainPatternCount <= 0)
            {
                var isStableTrend = chosenConfig.PatternType == "Stable";
                // Ordering by Random.value and taking the first is a uniform random pick; First
                // throws if no candidate remains.
                userIndexChart.CurrentPattern = IndexChartPatternDict.Keys
                    .Where(x => x != userIndexChart.CurrentPattern && (!isStableTrend || IndexChartPatternToTypeDict[x] != "Stable"))
                    .OrderBy(x => UnityEngine.Random.value).First();

                chosenConfig = IndexChartPatternDict[userIndexChart.CurrentPattern]
                    .Where(x => x.IndexPrice == currentValue).First();
                // The new length comes from the entry at the current price, so pattern length can
                // depend on where the switch happens.
                userIndexChart.RemainPatternCount = chosenConfig.PatternCount;
            }

            // A flat step still uses up one step of the pattern.
            if (UnityEngine.Random.Range(0f, 1f) <= chosenConfig.PriceFlatChance)
            {
                userIndexChart.RemainPatternCount--;
                return ClampIndexValue(currentValue);
            }

            var isRaiseFortune = UnityEngine.Random.Range(0f, 1f) <= chosenConfig.PriceRiseChance;
            // Integer Random.Range excludes its upper bound, so ChangePriceUnit 50 with
            // MaxUnitChange 3 moves by 50, 100 or 150, upward when the PriceRiseChance draw
            // succeeds.
            var priceChange = chosenConfig.ChangePriceUnit * UnityEngine.Random.Range(1, chosenConfig.MaxUnitChange + 1);
            userIndexChart.RemainPatternCount--;
            return ClampIndexValue(currentValue + (isRaiseFortune ? priceChange : -priceChange));
        }

        /// <summary>
        /// Keeps values within the lowest and highest IndexPrice found across all patterns.
        /// </summary>
        private long ClampIndexValue(long currentValue)
        {
            if (currentValue > IndexChartMax)
                return IndexChartMax;
            else if (currentValue < IndexChartMin)
                return IndexChartMin;
            else
                return currentValue;
        }

        public void UpdateUserIndexChart(UserIndexChart userIndexChart, int refreshCount = 1)
        {
            // A CurrentPattern of 0 means no pattern yet: point 0 takes the first pattern's price
            // and each later point is generated from the one before.
            if (userIndexChart.CurrentPattern == 0)
            {
                var startPattern = IndexChartPatternList.First();
                userIndexChart.CurrentPattern = startPattern.PatternId;

                for (int i = 0; i < 20; i++)
                {
                    if (i == 0)
                    {
                        userIndexChart.SetIndexPointValue(i, startPattern.IndexPrice);
                    }
                    else
                    {
                        userIndexChart.SetIndexPointValue(i,
                            GenerateNextIndextPoint(userIndexChart.GetIndexPointValue(i - 1), userIndexChart));
                    }
                }
            }
            else
            {
                // Shifts the window left by refreshCount and generates the vacated tail. With
                // refreshCount 1, points 1 to 19 move to 0 to 18, and point 19 is generated from
                // NextChartIndex10; each further generated point chains from the previous one. A
                // refreshCount of 20 or more regenerates every point, and 0 only copies points
                // onto themselves.
                var lastValue = userIndexChart.NextChartIndex10;

                for (int i = 0; i < 20; i++)
                {
                    var j = i + refreshCount;

                    if (j < 20)
                    {
                        userIndexChart.SetIndexPointValue(i, userIndexChart.GetIndexPointValue(j));
                    }
                    else
                    {
                        userIndexChart.SetIndexPointValue(i, GenerateNextIndextPoint(lastValue, userIndexChart));
                        lastValue = userIndexChart.GetIndexPointValue(i);
                    }
                }
            }
        }

        public void UpdateUserIndexRecommendations(int refreshCount, long currentIndexPrice)
        {
            foreach (var item in IndexCompanyDict.Values)
            {
                var indexCompany = item;
                // First throws unless a user entry exists, which the constructor creates for every
                // company.
                var userIndexCompany = UserIndexCompanyList.Where(x => x.IndexCompanyId == indexCompany.IndexCompanyId)
                    .First();

                if (userIndexCompany.IsUnlocked)
                {
                    if (userIndexCompany.OwnedLots > 0)
                    {
                        // Holding companies count down and stop at zero.
                        if (userIndexCompany.RemainRefreshCount > 0)
                        {
                            userIndexCompany.RemainRefreshCount -= 1;
                        }

                        // A ResultIndexPrice of 0 means no result yet, so the price is recorded
                        // once, at the step the countdown hits zero, and kept until
                        // SimulateClaimOffer clears it.
                        if (userIndexCompany.RemainRefreshCount == 0 && userIndexCompany.ResultIndexPrice == 0L)
                        {
                            userIndexCompany.ResultIndexPrice = currentIndexPrice;
                        }
                    }
                    else if (userIndexCompany.IsClaimed || userIndexCompany.OwnedLots == 0)
                    {
                        //generate new recommendation
                        GenerateNextIndexRecommendation(userIndexCompany, currentIndexPrice);
                    }
                }
            }
        }

        private void GenerateNextIndexRecommendation(UserIndexCompany userIndexCompany, long indexTradingPrice)
        {
            // Both indexers throw KeyNotFoundException when the company or price has no configs;
            // only an existing empty list reaches the reset branch.
            var availableList = IndexCompanyToIndexPriceToRecommendationDict[userIndexCompany.IndexCompanyId][indexTradingPrice];
            if (availableList == null || availableList.Count == 0)
            {
                userIndexCompany.CurrentIndexRecommendationId = 0;
                userIndexCompany.RemainRefreshCount = 0;
                userIndexCompany.OwnedLots = 0;
                userIndexCompany.BuyPrice = 0L;
                userIndexCompany.IsClaimed = false;
                userIndexCompany.ResultIndexPrice = 0L;

                userIndexCompany.CurrentIndexRecommendation = null;
                return;
            }

            // Weighted pick: with chances 1 and 3 the total is 4, and a draw in [0, 4] picks the
            // first config when it is at most 1 and the second otherwise.
            var totalChance = availableList.Sum(x => x.AppearChance);
            var randomRange = Random.Range(0f, totalChance);
            var addUpChance = 0f;
            IndexRecommendationConfig recommendation = null;
            foreach (var item in availableList)
            {
                addUpChance += item.AppearChance;
                if (randomRange <= addUpChance)
                {
                    recommendation = item;
                    break;
                }
            }

            // If the draw ends above the final running sum, for example through float rounding, a
            // uniform random config is used instead.
            if (recommendation == null)
            {
                recommendation = availableList.OrderBy(x => Random.value).First();
            }

            userIndexCompany.CurrentIndexRecommendationId = recommendation.IndexRecommendationConfigId;
            userIndexCompany.RemainRefreshCount = recommendation.TargetPriceRefreshCount;
            userIndexCompany.OwnedLots = 0;
            userIndexCompany.BuyPrice = 0L;
            // Clearing lots and IsClaimed lets ProgressChart buy for this recommendation in the
            // same step.
            userIndexCompany.IsClaimed = false;

            userIndexCompany.CurrentIndexRecommendation = recommendation;
        }

        /// <summary>
        /// Taking one lot starts the countdown phase and counts one session for the current
        /// recommendation.
        /// </summary>
        public void SimulateBuyOffer(UserIndexCompany userIndexCompany)
        {
            userIndexCompany.OwnedLots = 1;
            CountSession(userIndexCompany.CurrentIndexRecommendationId);
        }

        public void SimulateClaimOffer(UserIndexCompany userIndexCompany)
        {
            var startIndexingPrice = userIndexCompany.CurrentIndexRecommendation.IndexTradingPrice;
            var targetIndexPrice = userIndexCompany.CurrentIndexRecommendation.TargetIndexPrice;
            var resultIndexingPrice = userIndexCompany.ResultIndexPrice;
            // Equal to the target counts as high.
            var isHighResult = userIndexCompany.ResultIndexPrice >= userIndexCompany.CurrentIndexRecommendation.TargetIndexPrice;
            CountResult(userIndexCompany.CurrentIndexRecommendationId, isHighResult);

            // IsClaimed with no lots makes the next UpdateUserIndexRecommendations assign a new
            // recommendation.
            userIndexCompany.IsClaimed = true;
            userIndexCompany.OwnedLotType = null;
            userIndexCompany.OwnedLots = 0;
            userIndexCompany.BuyPrice = 0L;
            userIndexCompany.ResultIndexPrice = 0L;
        }

        public void CountSession(int id)
        {
            SimulationResultDict[id].TotalSessions++;
        }

        public void CountResult(int id, bool isHigh)
        {
            if (isHigh)
            {
                SimulationResultDict[id].Highs++;
            }
            else
            {
                SimulationResultDict[id].Lows++;
            }
        }

        public void PrintResult(bool writeToFile = false)
        {
            // A header row, then one semicolon-separated row per recommendation id in dictionary
            // order.
            var headerText = "CheckId;Total;Highs;Lows" + System.Environment.NewLine;
            foreach (var item in SimulationResultDict.Keys)
            {
                headerText +=
                    $"{item};{SimulationResultDict[item].TotalSessions};{SimulationResultDict[item].Highs};{SimulationResultDict[item].Lows}{System.Environment.NewLine}";
            }

            Debug.Log(headerText);

            if (writeToFile)
            {
                Debug.LogError("Simulation Finished");
                // The path is relative, so the file lands in the working directory, and
                // WriteAllText overwrites any existing file.
                System.IO.File.WriteAllText("IndexChartSimulationResult.txt", headerText);
            }
            else
            {
                Debug.Log(headerText);
            }
        }

        /// <summary>
        /// True only when every recommendation id has at least 100 sessions, and true when there
        /// are none.
        /// </summary>
        public bool CanFinishSimulation()
        {
            var result = true;
            var text = "Chart Simulation Progress: " + System.Environment.NewLine;
            foreach (var item in SimulationResultDict.Keys)
            {
                if (SimulationResultDict[item].TotalSessions < 100)
                {
                    result = false;
                    text +=
                        $"Id: {item}, Sessions: {SimulationResultDict[item].TotalSessions}{System.Environment.NewLine}";
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Per-recommendation tallies: sessions started by buys, plus the high or low outcome of each
    /// claim.
    /// </summary>
    public class IndexPriceSumulationResult
    {
        public IndexPriceSumulationResult()
        {
        }

        public int TotalSessions { get; set; } = 0;

        public int Highs { get; set; } = 0;

        public int Lows { get; set; } = 0;
    }
}
