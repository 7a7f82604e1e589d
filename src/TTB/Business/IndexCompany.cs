/*
 * Holds one tradable index company. CompanyName and CompanyDescription are localisation keys built
 * from IndexCompanyId on first read and then cached.
 */
using UnityEngine;

namespace TTB.Business
{
	public class IndexCompany
	{
		private string _compnayNameKey;
		private string _companyDescriptionKey;

		public IndexCompany ()
		{
		}

		public int IndexCompanyId { get; set; }
		/// <summary>
		/// Returns a key, not a name: IndexCompanyId 7 gives IndexCompany7. Changing the id after
		/// the first read leaves the old key in place.
		/// </summary>
		public string CompanyName { 
			get {
				if (_compnayNameKey == null) {
					_compnayNameKey = string.Format ("IndexCompany{0}",IndexCompanyId);
				}
				return _compnayNameKey;
			}
		}

		public string CompanyDescription { 
			get {
				if (_companyDescriptionKey == null) {
					_companyDescriptionKey = string.Format ("IndexCompanyDescription{0}", IndexCompanyId);
				}
				return _companyDescriptionKey;
			}
		}

		public int MinTargetRefreshCount  { get; set; }
		public int MaxTargetRefreshCount  { get; set; }

		public string UnlockCurrencyType  { get; set; }
		public long UnlockAmount  { get; set; }

		public float PriceMultiplier  { get; set; }
		public int MaxLot  { get; set; }
		public string Icon  { get; set; }
		public int CooldownTime  { get; set; }
		public int UpgradeSkillId  { get; set; }
		public int RecoverGem  { get; set; }
		public int Sequence { get; set; }
	}
}
