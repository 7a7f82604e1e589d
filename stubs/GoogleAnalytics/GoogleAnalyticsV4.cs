// Stand-in for the Google Analytics V4 plug-in's component (global GoogleAnalyticsV4): sessions
// and events are logged.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void StartSession()
	{
		Debug.Log("Google Analytics stand-in: session started");
	}

	public void StopSession()
	{
		Debug.Log("Google Analytics stand-in: session stopped");
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("Google Analytics stand-in: event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
	}
}
