/*
 * Loads the general configuration rows through the shared connection and turns each into a
 * business-layer GeneralConfig. These settings include cooldowns, gacha rules, tap event rewards,
 * police and lending rewards, chart refresh intervals and trade chances. GetAll performs the
 * query, and Map turns each stored row into the object the game logic reads. The result is a plain
 * sequence, so a caller that wants a single configuration has to pick a row from it.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class GeneralConfigDao
    {
        /// <summary>
        /// Copies each setting by assignment with no scaling, rounding or range check, so a value
        /// stored in the table reaches the business object unchanged. The mapping carries no key
        /// column, so two returned configurations cannot be told apart by id. A setting added to
        /// the table class stays at its default in the business object until it is assigned here as
        /// well.
        /// </summary>
        private static GeneralConfig Map(Models.DB.GeneralConfig generalConfig)
        {
            return new GeneralConfig()
            {
                MaxTraderSpot = generalConfig.MaxTraderSpot,
                GetchaGemAmount = generalConfig.GetchaGemAmount,
                CoinGetchaDuplicateLearning = generalConfig.CoinGetchaDuplicateLearning,
                GemGetchaDuplicateLearning = generalConfig.GemGetchaDuplicateLearning,
                TapEventDuration = generalConfig.TapEventDuration,
                TapEventRewardGemAmount = generalConfig.TapEventRewardGemAmount,
                TapEventRewardTokenAmount = generalConfig.TapEventRewardTokenAmount,
                TapEventLearningMultiplier = generalConfig.TapEventLearningMultiplier,
                LearningTapCountMin = generalConfig.LearningTapCountMin,
                LearningTapCountMax = generalConfig.LearningTapCountMax,
                MailCooldownTime = generalConfig.MailCooldownTime,
                DecorationTraderPeriod = generalConfig.DecorationTraderPeriod,
                DecorationTraderCooldownTime = generalConfig.DecorationTraderCooldownTime,
                RecommendTraderPeriod = generalConfig.RecommendTraderPeriod,
                RecommendTraderCooldownTime = generalConfig.RecommendTraderCooldownTime,
                OfflineVaultCapMultiplier = generalConfig.OfflineVaultCapMultiplier,
                NewsCooldownTime = generalConfig.NewsCooldownTime,
                AdsGemCooldownTime = generalConfig.AdsGemCooldownTime,
                PlayerDisablePeriod = generalConfig.PlayerDisablePeriod,
                DistinctTraderCount = generalConfig.DistinctTraderCount,
                BailNormalRequireGemMultiplier = generalConfig.BailNormalRequireGemMultiplier,
                BailPremiumRequireGemMultiplier = generalConfig.BailPremiumRequireGemMultiplier,
                PoliceSuccessNormalRewardGem = generalConfig.PoliceSuccessNormalRewardGem,
                PoliceSuccessPremiumRewardGem = generalConfig.PoliceSuccessPremiumRewardGem,
                PoliceSuccessCount = generalConfig.PoliceSuccessCount,
                MailCoinMinValue = generalConfig.MailCoinMinValue,
                FacebookGemGain = generalConfig.FacebookGemGain,
                EventStartGachaRequirement = generalConfig.EventStartGachaRequirement,
                FiveStarGemGachaDuplicateToken = generalConfig.FiveStarGemGachaDuplicateToken,
                FourStarGemGachaDuplicateToken = generalConfig.FourStarGemGachaDuplicateToken,
                EventGachaUniqueMin = generalConfig.EventGachaUniqueMin,
                EventGachaUniqueMax = generalConfig.EventGachaUniqueMax,
                TokenGachaDuplicateGem = generalConfig.TokenGachaDuplicateGem,
                OfflineVaultCapPercentage = generalConfig.OfflineVaultCapPercentage,
                MailCoinCap = generalConfig.MailCoinCap,
                DailyBonusPlayerCustomDuplicateToken = generalConfig.DailyBonusPlayerCustomDuplicateToken,
                GemTapCountMin = generalConfig.GemTapCountMin,
                GemTapCountMax = generalConfig.GemTapCountMax,
                TokenTapCountMin = generalConfig.TokenTapCountMin,
                TokenTapCountMax = generalConfig.TokenTapCountMax,
                BaseTraderGemTradeChance = generalConfig.BaseTraderGemTradeChance,
                IndexChartRefreshInterval = generalConfig.IndexChartRefreshInterval,
                IndexTradingSuccessCount = generalConfig.IndexTradingSuccessCount,
                IndexTradingSuccessTokenReward = generalConfig.IndexTradingSuccessTokenReward,
                IndexTradingRefreshLearningCostPerMinute = generalConfig.IndexTradingRefreshLearningCostPerMinute,
                LendSuccessCount = generalConfig.LendSuccessCount,
                LendSuccessTokenReward = generalConfig.LendSuccessTokenReward,
                MinDefaultRate = generalConfig.MinDefaultRate,
                MaxDefaultRate = generalConfig.MaxDefaultRate,
                LenderRefreshHeartSpend = generalConfig.LenderRefreshHeartSpend,
                LendChartRefreshInterval = generalConfig.LendChartRefreshInterval,
                DecorationTraderMaxCoinMultiplier = generalConfig.DecorationTraderMaxCoinMultiplier,
                NewEvent = generalConfig.NewEvent,
                ActualBuffer = generalConfig.ActualBuffer,
                MaxTradeChance = generalConfig.MaxTradeChance,
                QuestRefreshTime = generalConfig.QuestRefreshTime,
            };
        }

        /// <summary>
        /// Nothing here limits the table to one row; every stored row is mapped and returned in the
        /// order the query produces. If the table is empty, the sequence is empty, so code that
        /// takes the first element must deal with that case.
        /// </summary>
        public static IEnumerable<GeneralConfig> GetAll()
        {
            // ToList reads all rows as soon as GetAll runs. The Select is deferred, though, so
            // each enumeration of the returned sequence calls Map again and produces new
            // GeneralConfig instances. Changes made to one enumeration's objects are therefore not
            // seen by the next. Callers that modify the settings or read them often should keep a
            // materialised copy.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<Models.DB.GeneralConfig>().ToList().Select(x => {
                return Map(x);
            }); 
        }
    }
}
