/*
 * Holds the unlock rule for one lender class: a requirement type and amount, plus name and
 * description keys built from LenderClassType on first read and then cached.
 */
using UnityEngine;

namespace TTB.Business
{
	public class LenderClassTypeUnlock
	{
		private string _lenderClassName;
		private string _lenderClassDescription;

		public LenderClassTypeUnlock ()
		{
		}

		public int LenderClassType  { get; set; }
		/// <summary>
		/// Class type 3 gives LenderClassName3 here and LenderClassDescription3 below; a later
		/// change to LenderClassType rebuilds neither.
		/// </summary>
		public string LenderClassName {
			get {
				if (_lenderClassName == null) {
					_lenderClassName = string.Format ("LenderClassName{0}", LenderClassType);
				}
				return _lenderClassName;
			}
		}
		public string LenderClassDescription {
			get {
				if (_lenderClassDescription == null) {
					_lenderClassDescription = string.Format ("LenderClassDescription{0}", LenderClassType);
				}
				return _lenderClassDescription;
			}
		}
		public string RequirementType  { get; set; }
		public long RequirementAmount  { get; set; }
	}
}
