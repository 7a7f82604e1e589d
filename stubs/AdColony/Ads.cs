// Stand-in for the AdColony SDK (namespace AdColony): configuring makes every zone ready, a
// requested interstitial is filled at once, and an ad shown is watched to the end (opened, reward
// granted, closed); ads never fail or expire. Each step is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
	public enum AdOrientationType
	{
		AdColonyOrientationPortrait,
		AdColonyOrientationLandscape,
		AdColonyOrientationAll,
	}

	public class Options
	{
		readonly Dictionary<string, object> _options = new Dictionary<string, object>();

		public void SetOption(string key, object value)
		{
			_options[key] = value;
		}
	}

	public class AppOptions : Options
	{
		public string UserId { get; set; }
		public AdOrientationType AdOrientation { get; set; }
	}

	public class AdOptions : Options
	{
	}

	public class Zone
	{
		internal Zone()
		{
		}
	}

	public class InterstitialAd
	{
		public string ZoneId { get; private set; }

		internal InterstitialAd(string zoneId)
		{
			ZoneId = zoneId;
		}
	}

	public static class Ads
	{
		public static event Action<List<Zone>> OnConfigurationCompleted;
		public static event Action<InterstitialAd> OnRequestInterstitial;
		/// <summary>
		/// Handlers added here are dropped, so this never fires in this stub, unlike AdColony,
		/// which raises it when a zone cannot fill a request.
		/// </summary>
		public static event Action<string> OnRequestInterstitialFailedWithZone { add { } remove { } }
		public static event Action<InterstitialAd> OnOpened;
		public static event Action<InterstitialAd> OnClosed;
		public static event Action<InterstitialAd> OnExpiring { add { } remove { } }
		public static event Action<string, bool, string, int> OnRewardGranted;

		public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
		{
			Debug.Log("AdColony stand-in: configured app " + appId + " for user " + appOptions.UserId);
			var zones = new List<Zone>();
			foreach (var zoneId in zoneIds)
				zones.Add(new Zone());
			if (OnConfigurationCompleted != null)
				OnConfigurationCompleted(zones);
		}

		public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
		{
			Debug.Log("AdColony stand-in: ad ready in zone " + zoneId);
			if (OnRequestInterstitial != null)
				OnRequestInterstitial(new InterstitialAd(zoneId));
		}

		public static void ShowAd(InterstitialAd ad)
		{
			Debug.Log("AdColony stand-in: ad in zone " + ad.ZoneId + " watched to the end");
			if (OnOpened != null)
				OnOpened(ad);
			// The reward name and amount are fixed here, unlike AdColony, which passes those set
			// up for the zone.
			if (OnRewardGranted != null)
				OnRewardGranted(ad.ZoneId, true, "reward", 1);
			if (OnClosed != null)
				OnClosed(ad);
		}
	}
}
