using System.Collections.Generic;
using System.Text.Json;

namespace TTB.Business
{
    /// <summary>
    /// A row of user_investor as UserInvestorDao maps it.
    /// </summary>
    public class UserInvestor
    {
        public int InvestorId { get; set; }
        public bool Unlocked { get; set; }
        public int TapSeqId { get; set; }
        public long Amount { get; set; }
        public long RequireAmount { get; set; }
        public string ActionType { get; set; }
        public float ActionRemainTime { get; set; }
        public bool NeedReset { get; set; }
        public int TargetWorldMapId { get; set; }
        public int OrgCoolDownTime { get; set; }
        public string LocationPath { get; set; }

        /// <summary>
        /// The investor's catalogue row; UserService sets it at load.
        /// </summary>
        public Investor Investor { get; set; }

        /// <summary>
        /// Game time of the last once-a-second update; not stored.
        /// </summary>
        public float LastUpdateTime { get; set; }

        /// <summary>
        /// The length of the current visit (ActionRemainTime when it began); not stored.
        /// </summary>
        public float TotalInvestTime { get; set; }

        /// <summary>
        /// The ActionRemainTime when the tap goal was reached, so the time taken is
        /// TotalInvestTime - InvestRemainTime; not stored.
        /// </summary>
        public float InvestRemainTime { get; set; }

        /// <summary>
        /// True when a player skill was used during the current visit; not stored.
        /// </summary>
        public bool UsedSkill { get; set; }

        /// <summary>
        /// The route of the investor between world maps; LocationPath holds it as JSON.
        /// </summary>
        public List<InvestorLocationData> InvestorLocationDataList { get; private set; } = new List<InvestorLocationData>();

        /// <summary>
        /// Reads InvestorLocationDataList from LocationPath; an empty or unreadable path gives an
        /// empty list.
        /// </summary>
        public void ConvertJsonStrToLocationDataList()
        {
            InvestorLocationDataList = new List<InvestorLocationData>();
            if (string.IsNullOrEmpty(LocationPath))
            {
                return;
            }
            try
            {
                InvestorLocationDataList = JsonSerializer.Deserialize<List<InvestorLocationData>>(LocationPath) ?? InvestorLocationDataList;
            }
            catch (JsonException)
            {
            }
        }

        /// <summary>
        /// Writes InvestorLocationDataList to LocationPath as JSON.
        /// </summary>
        public void ConvertLocationDataListToJsonStr()
        {
            LocationPath = JsonSerializer.Serialize(InvestorLocationDataList);
        }
    }
}
