/*
 * Holds one lending configuration row per currency and lender class, with a chance, lend amount
 * limits, a portion range and a period count range; data only, with no range checks.
 */
using UnityEngine;

namespace TTB.Business
{
	public class LenderConfig
	{
		public LenderConfig ()
		{
		}

		public int LenderConfigId { get; set; }
		public string Currency  { get; set; }
		public int LenderClassType  { get; set; }
		public float Chance  { get; set; }
		public string LendPeriod  { get; set; }
		public long MinLendAmount  { get; set; }
		public long InvestmentCap  { get; set; }
		public float MinLendPortion  { get; set; }
		public float MaxLendPortion  { get; set; }
		public int MinPeriodCount  { get; set; }
		public int MaxPeriodCount  { get; set; }
		public int InterestReturnPeriod { get; set; }
	}
}
