/*
 * Forwards session and event logging to a GoogleAnalyticsV4 component assigned in the inspector;
 * every method does nothing when that reference is null, and Init starts a session.
 */
using UnityEngine;

namespace TTB.Services
{
    public class GoogleAnalyticsManager : MonoBehaviour
    {

        public GoogleAnalyticsV4 GoogleAnalytics;

        public void Init()
        {
            LogSessionStart();
        }

        public void LogSessionStart()
        {
            if (GoogleAnalytics != null)
            {
                GoogleAnalytics.StartSession();
            }
        }

        public void LogSessionStop()
        {
            if (GoogleAnalytics != null)
            {
                GoogleAnalytics.StopSession();
            }
        }

        public void LogEvent(string eventName, string action, string detail, long value)
        {
            if (GoogleAnalytics != null)
            {
                GoogleAnalytics.LogEvent(eventName, action, detail, value);
            }
        }

    }
}
