using System.Linq;
using Melsatra;
using TTB.Models;

namespace TTB.Services
{
    /// <summary>
    /// Sends the player's progress (the user_stats row) to analytics when the game tick asks for
    /// it.
    /// </summary>
    public class StatisticsService
    {
        private GoogleAnalyticsManager _analytics;

        public void Init()
        {
            SC.TryResolve<GoogleAnalyticsManager>(out _analytics);
        }

        /// <summary>
        /// The analytics manager registers after this service at start, so it is looked up again
        /// here; nothing is sent without it or before the stats row exists.
        /// </summary>
        public void LogProgression()
        {
            if (_analytics == null && !SC.TryResolve<GoogleAnalyticsManager>(out _analytics))
            {
                return;
            }
            var stats = UserStatsDao.GetAll().FirstOrDefault();
            if (stats == null)
            {
                return;
            }
            _analytics.LogEvent("Progression", stats.Paid ? "Paid" : "Free", stats.Tutorial, stats.GemsBought);
        }
    }
}
