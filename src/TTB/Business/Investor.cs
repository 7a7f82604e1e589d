/*
 * Holds one investor's data. InvestorNameKey is built from InvestorId on first read and then
 * cached, and is separate from the settable InvestorName.
 */
using UnityEngine;

namespace TTB.Business
{
	public class Investor
	{
		private string _investorNameKey;

		public Investor ()
		{
		}

		public int InvestorId { get; set; }
		public string InvestorName { get; set; }
		public string InvestorNameKey { 
			get {
				if (_investorNameKey == null) {
					_investorNameKey = string.Format ("InvestorName{0}", InvestorId);
				}
				return _investorNameKey;
			}
		}
		public int UnlockWorldMapId { get; set; }
		/// <summary>
		/// TapEventJump sits beside a Min and Max pair; the class does not relate the three values.
		/// </summary>
		public int TapEventJump { get; set; }
		public string ImageName { get; set; }
		public string CurrencyType { get; set; }
		public int MinTapEventJump { get; set; }
		public int MaxTapEventJump { get; set; }
	}
}
