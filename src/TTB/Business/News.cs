/*
 * Holds one news item, the news type values and the token strings listed in NewsParameter.
 * Description returns a key built from NewsId on first read and then cached, while Name is set
 * directly.
 */
using UnityEngine;

namespace TTB.Business
{
	public class News
	{
		private string _descriptionKey;

		public News ()
		{
		}

		public int NewsId { get; set; }
		public string Name { get; set; }
		public string Description { 
			get {
				if (_descriptionKey == null) {
					// NewsId 9 gives News9; a later change to NewsId leaves the cached key in
					// place.
					_descriptionKey = string.Format ("News{0}", NewsId);
				}
				return _descriptionKey;
			}
		}
		public string NewsType { get; set; }
		public int InvestmentId  { get; set; }
		public int PriceChangeFactor { get; set; }
	}

	public class NewsType
	{
		public const string EarnPremiumTrader = "EarnPremiumTrader";
		public const string EarnNormalTrader = "EarnNormalTrader";
		public const string UnlockPlayerInvestment = "UnlockPlayerInvestment";
		public const string UnlockPlayerSkill = "UnlockPlayerSkill";
		public const string SendOnVacation = "SendOnVacation";
		public const string InactiveTrader = "InactiveTrader";
		public const string TapEventFail = "TapEventFail";
		public const string TapEventSuccess = "TapEventSuccess";
		public const string BuyDecoration = "BuyDecoration";
		public const string NewMaxProfit = "NewMaxProfit";
		public const string BuyTraderInvestment = "BuyTraderInvestment";
		public const string SellTraderInvestment = "SellTraderInvestment";
		public const string StartGame = "StartGame";
		public const string OwnedPlayerInvestment = "OwnedPlayerInvestment";
		public const string NoEffect = "NoEffect";

		public const string IndexTrading = "IndexTrading";
	}

	/// <summary>
	/// Tokens are held as exact literals, so any search for them in text must match each value
	/// character for character.
	/// </summary>
	public class NewsParameter
	{
		public const string PlayerName = "[PLAYER_NAME]";
		public const string TraderName = "[TRADER_NAME]";
		public const string InvestmentName = "[INVESTMENT_NAME";
		public const string InvestmentAmount = "[INVESTMENT_AMOUNT]";
	}
}
