/*
 * Holds one row pairing a popularity value with a refresh time.
 */
using UnityEngine;

namespace TTB.Business
{
	public class LenderRefresh
	{
		public LenderRefresh ()
		{
		}

		public int LenderRefreshId { get; set; }
		public int Popularity  { get; set; }
		public int RefreshTime  { get; set; }
	}
}
