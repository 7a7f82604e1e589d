// Stand-in for the AppsFlyer SDK (global static class AppsFlyer): the app id, launches and events
// are logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppID(string appID)
	{
		Debug.Log("AppsFlyer stand-in: app id " + appID);
	}

	public static void trackAppLaunch()
	{
		Debug.Log("AppsFlyer stand-in: app launch");
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Debug.Log("AppsFlyer stand-in: event " + eventName + " " + string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value)));
	}
}
