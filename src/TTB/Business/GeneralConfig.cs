/*
 * Holds game-wide tuning values as a flat set of settable properties, with no defaults beyond zero
 * and no validation. The class links none of the values together, so whoever fills it must keep
 * each pair or related group consistent.
 */
using UnityEngine;

namespace TTB.Business
{
    public class GeneralConfig
    {
		public GeneralConfig ()
		{
		}

		public int MaxTraderSpot { get; set; }

		public int GetchaGemAmount { get; set; }
		public int CoinGetchaDuplicateLearning { get; set; }
		public int GemGetchaDuplicateLearning { get; set; }

		public int TapEventDuration { get; set; }
		public int TapEventRewardGemAmount { get; set; }
		public int TapEventRewardTokenAmount { get; set; }
		public float TapEventLearningMultiplier { get; set; }

		/// <summary>
		/// Min and Max pairs, such as this one and the GemTapCount, TokenTapCount, EventGachaUnique
		/// and default rate pairs, are stored separately; nothing here ensures Min is not above
		/// Max.
		/// </summary>
		public int LearningTapCountMin { get; set; }
		public int LearningTapCountMax { get; set; }

		public int MailCooldownTime { get; set; }

		public int DecorationTraderPeriod { get; set; }
		public int DecorationTraderCooldownTime { get; set; }
		public int RecommendTraderPeriod { get; set; }
		public int RecommendTraderCooldownTime { get; set; }

		/// <summary>
		/// OfflineVaultCapMultiplier and the later OfflineVaultCapPercentage are independent
		/// settings; neither is derived from the other.
		/// </summary>
		public float OfflineVaultCapMultiplier { get; set; }

		public int NewsCooldownTime { get; set; }

		public int AdsGemCooldownTime { get; set; }

		/// <summary>
		/// Bail costs and police rewards come in normal and premium pairs, and each value is set on
		/// its own.
		/// </summary>
		public float BailNormalRequireGemMultiplier { get; set; }
		public float BailPremiumRequireGemMultiplier { get; set; }
		public int PoliceSuccessNormalRewardGem { get; set; }
		public int PoliceSuccessPremiumRewardGem { get; set; }
		public int PoliceSuccessCount { get; set; }

		/// <summary>
		/// MailCoinMinValue is an int while MailCoinCap is a long, so the cap can hold values
		/// beyond the int range of the minimum.
		/// </summary>
		public int MailCoinMinValue { get; set; }

		public int FacebookGemGain { get; set; }

		public int EventStartGachaRequirement { get; set; }

		public int FiveStarGemGachaDuplicateToken { get; set; }
		public int FourStarGemGachaDuplicateToken { get; set; }

		public int EventGachaUniqueMin { get; set; }
		public int EventGachaUniqueMax { get; set; }

		public int TokenGachaDuplicateGem { get; set; }

        public float OfflineVaultCapPercentage { get; set; }

        public long MailCoinCap { get; set; }

		public int DailyBonusPlayerCustomDuplicateToken  { get; set; }

		public int GemTapCountMin  { get; set; }
		public int GemTapCountMax { get; set; }

		public int TokenTapCountMin  { get; set; }
		public int TokenTapCountMax { get; set; }

		public float BaseTraderGemTradeChance { get; set; }

		public int PlayerDisablePeriod { get; set; }
		
		public int IndexChartRefreshInterval  { get; set; }
		public int IndexTradingSuccessCount  { get; set; }
		public int IndexTradingSuccessTokenReward { get; set; }
		public int IndexTradingRefreshLearningCostPerMinute  { get; set; }
        
		public int LendSuccessCount  { get; set; }
		public int LendSuccessTokenReward  { get; set; }

		public float MinDefaultRate { get; set; }
		public float MaxDefaultRate { get; set; }

		public int LenderRefreshHeartSpend { get; set; }

		public int LendChartRefreshInterval { get; set; }

		public float DecorationTraderMaxCoinMultiplier { get; set; }

		public int DistinctTraderCount { get; set; }

		public int NewEvent { get; set; }

		public float ActualBuffer { get; set; }
		public float MaxTradeChance { get; set; }

		public int QuestRefreshTime { get; set; }
	}
}
