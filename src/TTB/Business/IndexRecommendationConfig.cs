/*
 * Holds one recommendation row for index trading, with bonus rates and a chance to appear.
 */
using UnityEngine;

namespace TTB.Business
{
	public class IndexRecommendationConfig
	{
		public IndexRecommendationConfig ()
		{
		}

		public int IndexRecommendationConfigId { get; set; }
		public int IndexCompanyId { get; set; }
		public long IndexTradingPrice { get; set; }
		public int TargetPriceRefreshCount { get; set; }
		public long TargetIndexPrice { get; set; }

		public float HighBonus  { get; set; }
		public float LowBonus  { get; set; }
		public float WinBonus { get; set; }
		public string BonusCurrencyType  { get; set; }
		public float AppearChance  { get; set; }

		/// <summary>
		/// Set separately from IndexCompanyId; nothing here keeps the reference and the id in
		/// agreement.
		/// </summary>
		public IndexCompany IndexCompany { get; set; }
	}
}
