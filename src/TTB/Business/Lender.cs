/*
 * Holds one lender. LenderName is a key built from LenderId on first read and then cached, so
 * LenderId 2 gives LenderName2.
 */
using UnityEngine;

namespace TTB.Business
{
	public class Lender
	{
		private string _lenderNameKey;

		public Lender ()
		{
		}

		public int LenderId { get; set; }
		public string LenderName {
			get {
				if (_lenderNameKey == null) {
					_lenderNameKey = string.Format ("LenderName{0}", LenderId);
				}
				return _lenderNameKey;
			}
		}
		public int LenderClassType  { get; set; }
		public string LendPeriod  { get; set; }
		public float DisplayChance  { get; set; }
	}
}
