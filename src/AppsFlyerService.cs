using System.Collections.Generic;

/// <summary>
/// Install attribution and in-app events through AppsFlyer, and the tracking links that other
/// screens open or share.
/// </summary>
public class AppsFlyerService
{
	public const string TTBTrackingLinkURL = "https://applink.example/ttb";
	public const string EVLTrackingLinkURL = "https://applink.example/evl";

	/// <summary>
	/// Registers the app under its bundle id; the launch itself is tracked once the game is up.
	/// </summary>
	public void Init()
	{
		AppsFlyer.setAppID(Melsatra.ApplicationDetails.CurrentDetails.BundleIdentifier);
	}

	public void TrackEvent(string eventName, Dictionary<string, string> eventValues)
	{
		AppsFlyer.trackRichEvent(eventName, eventValues);
	}
}
