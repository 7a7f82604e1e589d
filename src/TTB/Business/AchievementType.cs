/*
 * Names achievement kinds as string constants whose values equal their names, and groups and maps
 * them. The Is...Type checks group related kinds, while GetCollectThemeId and GetEventId turn a
 * kind into a numeric theme id or an EventIds value. Every check uses string equality, so a null
 * or unknown kind gives false or -1 rather than an exception.
 */
using UnityEngine;

namespace TTB.Business
{
	public class AchievementType
	{
		public const string TraderSellStock = "TraderSellStock";
		public const string TraderSellBond = "TraderSellBond";
		public const string TraderSellArtifact = "TraderSellArtifact";

		public const string CollectCoin = "CollectCoin";
		public const string CollectDecoration = "CollectDecoration";
		public const string CoinPerSecond = "CoinPerSecond";
        public const string CoinPerSecond2 = "CoinPerSecond2";
		public const string InvestorSuccessCount = "InvestorSuccessCount";
        public const string InvestorSuccessCountJp = "InvestorSuccessCountJp";
		public const string TapCount = "TapCount";
        public const string TraderLevelUpCount = "TraderLevelUpCount";
		public const string TraderLevelUpCount2 = "TraderLevelUpCount2";
        public const string MailCollectCount = "MailCollectCount";
        public const string MailCollectCount2 = "MailCollectCount2";
        public const string KatchingMomentCount = "KatchingMomentCount";
		public const string CollectTheme01 = "CollectTheme01";
		public const string CollectTheme02 = "CollectTheme02";
		public const string CollectTheme03 = "CollectTheme03";
		public const string CollectTheme04 = "CollectTheme04";
		public const string CollectPlayerCustomization = "CollectPlayerCustomization";
		public const string EventId1 = "EventId1";
		public const string EventId4 = "EventId4";
		public const string MaxCoin = "MaxCoin";
		public const string CollectTheme06 = "CollectTheme06";
		public const string HoldingHonorCount = "HoldingHonorCount";
		public const string InspirationalLeadershipCount = "InspirationalLeadershipCount";
		public const string LearnAndShareCount = "LearnAndShareCount";
		public const string MarginalTradingCount = "MarginalTradingCount";
		public const string MaxCoinUS = "MaxCoinUS";
		public const string MaxCoinJapan = "MaxCoinJapan";
		public const string MaxCoinSpooky = "MaxCoinSpooky";
		public const string MaxCoinEngland = "MaxCoinEngland";

		/// <summary>
		/// True only for the five CollectTheme constants that GetCollectThemeId can map, so a
		/// caller can test this first to avoid a -1 result.
		/// </summary>
		public static bool IsCollectThemeType (string type)
		{
			return type == CollectTheme01 ||
				type == CollectTheme02 ||
				type == CollectTheme03 ||
				type == CollectTheme04 ||
				type == CollectTheme06;
		}

		public static bool IsEventType (string type)
		{
			return type == EventId1 ||
				type == EventId4;
		}

		/// <summary>
		/// Groups the plain MaxCoin kind with its four regional forms; MaxCoin has the same string
		/// value as DailyBonusRewardType.MaxCoin.
		/// </summary>
		public static bool IsMaxCoinType (string type)
		{
			return type == MaxCoin ||
				type == MaxCoinUS ||
				type == MaxCoinJapan ||
				type == MaxCoinSpooky ||
				type == MaxCoinEngland;

		}

		/// <summary>
		/// Theme ids do not follow the constant numbering: CollectTheme01 gives 2 while
		/// CollectTheme04 gives 1, so a theme id cannot be read from the kind's name. Any other
		/// kind returns -1.
		/// </summary>
		public static int GetCollectThemeId (string type)
		{
			if (type == CollectTheme01) {
				return AchievementCollectThemeId.CollectTheme01;
			} else if (type == CollectTheme02) {
				return AchievementCollectThemeId.CollectTheme02;
			} else if (type == CollectTheme03) {
				return AchievementCollectThemeId.CollectTheme03;
			} else if (type == CollectTheme04) {
				return AchievementCollectThemeId.CollectTheme04;
			} else if (type == CollectTheme06) {
				return AchievementCollectThemeId.CollectTheme06;
			} 

			return -1;
		}

		/// <summary>
		/// EventId1 maps to EventIds.PresitentialEvent (1) and EventId4 to
		/// EventIds.SpookyHollowEvent (4); any other kind, including null, returns -1.
		/// </summary>
		public static int GetEventId (string type)
		{
			if (type == EventId1) {
				return EventIds.PresitentialEvent ;
			} else if (type == EventId4) {
				return EventIds.SpookyHollowEvent;
			} 

			return -1;
		}
	}

	/// <summary>
	/// Theme id values returned by AchievementType.GetCollectThemeId.
	/// </summary>
	public class AchievementCollectThemeId
	{
		public const int CollectTheme01 = 2;
		public const int CollectTheme02 = 3;
		public const int CollectTheme03 = 4;
		public const int CollectTheme04 = 1;
		public const int CollectTheme06 = 6;
    }
}
