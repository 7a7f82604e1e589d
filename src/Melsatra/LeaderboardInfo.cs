/*
 * Maps each Location's enum number to a leaderboard id, building the dictionary lazily on the
 * first lookup.
 */
using System;

namespace Melsatra
{
    using System.Collections.Generic;

    [Serializable]
    public class LeaderboardInfo 
    {
        public enum Location
        {
            US = 1,
            Japan = 2,
            Spooky = 3,
            England = 5,
        }

        [Serializable]
        public class Info
        {
            public Location Location;

            public string LeaderboardId;
        }

        public Info[] Leaderboard;

        Dictionary<int, string> _leaderboardStringDictionary;

        Dictionary<int, string> LeaderboardStringDictionary
        {
            get
            {
                // The dictionary is built once, so later changes to Leaderboard are not seen. A
                // repeated Location keeps its last id, and a null Leaderboard throws here.
                if (this._leaderboardStringDictionary == null) {
                    this._leaderboardStringDictionary = new Dictionary<int, string> ();

                    foreach (var layer in Leaderboard) {
                        this._leaderboardStringDictionary [(int)layer.Location] = layer.LeaderboardId;
                    }
                }
                return this._leaderboardStringDictionary;
            }
        }

        /// <summary>
        /// The int is matched against the Location numbers, so 4, which no Location has, returns
        /// null like any unlisted value.
        /// </summary>
        public string GetLeaderboardId(int worldMapId)
        {
            return (LeaderboardStringDictionary.ContainsKey(worldMapId))? 
                LeaderboardStringDictionary[worldMapId] : null;
        }
    }


}
