/*
 * Holds one mail item with its chance, amount and duration, plus the string values for mail
 * actions and mail types.
 */
using UnityEngine;

namespace TTB.Business
{
	public class Mail
	{
		private string _mailBuffDescriptionKey;

		public Mail ()
		{
		}

		public int MailId { get; set; }
		public string Description { get; set; }
		public string MailType { get; set; }
		public bool WatchAds { get; set; }
		public float Amount { get; set; }
		public int Duration { get; set; }
		public float Chance  { get; set; }
		public bool Unique  { get; set; }
		/// <summary>
		/// A key built from MailId on first read and then cached; for example, MailId 5 gives
		/// MailBuffDescription5. Description is separate, settable text.
		/// </summary>
		public string MailBuffDescription {
			get {
				if (_mailBuffDescriptionKey == null) {
					_mailBuffDescriptionKey = string.Format ("MailBuffDescription{0}", MailId);
				}
				return _mailBuffDescriptionKey;
			}
		}
	}

	public class MailActionType
	{
		public const string Present = "Present";
		public const string Cooldown = "Cooldown";
	}

	public class MailType
	{
		public const string CoinDrop = "CoinDrop";
		public const string GemDrop = "GemDrop";
		public const string MajorTrade = "MajorTrade";
		public const string AutomatedTrading = "AutomatedTrading";
	}
}
