/*
 * Holds the starting values for a new player, such as the initial coin, gem and learning amounts
 * and the first world map; data only.
 */
using UnityEngine;

namespace TTB.Business
{
	public class InitialConfig
	{
		public InitialConfig ()
		{
		}

		public int InitialCoin { get; set; }
		public int InitialGem { get; set; }
		public int InitialLearning { get; set; }
		public int FirstGetchaTraderId { get; set; }
		public int InitialTapEventRequireAmount { get; set; }
		public int InitialTraderInvestmentProfitCount { get; set; }
		public int WorldMapId { get; set; }
	}
}
