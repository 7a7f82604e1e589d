/*
 * Holds one row linking a lender class and lend period to an interest rate, a default rate range
 * and a recover cost.
 */
using UnityEngine;

namespace TTB.Business
{
	public class InterestDefaultConfig
	{
		public InterestDefaultConfig ()
		{
		}

		public int InterestDefaultConfigId { get; set; }
		public int LenderClassType  { get; set; }
		public int InterestRate  { get; set; }
		public string LendPeriod  { get; set; }
		/// <summary>
		/// Max is declared before Min; nothing here checks that Min is not above Max.
		/// </summary>
		public float MaxDefaultRate { get; set; }
		public float MinDefaultRate { get; set; }
		public string RecoverCurrency  { get; set; }
		public int RecoverAmount  { get; set; }
	}
}
