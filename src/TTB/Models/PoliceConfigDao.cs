/*
 * Fetches all police config rows and maps each one to a PoliceConfig. Each holds police standby,
 * active and leave counts, bribery coin and success ranges, and jail times.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class PoliceConfigDao
    {
        /// <summary>
        /// Each min/max pair is copied as stored, so a row that lists a minimum above its maximum
        /// passes through unchanged.
        /// </summary>
        private static PoliceConfig Map(DB.PoliceConfig policeConfig)
        {
            return new PoliceConfig
            {
                PoliceConfigId = policeConfig.PoliceConfigId,
                TraderCount = policeConfig.TraderCount,
                PoliceStandbyCount = policeConfig.PoliceStandbyCount,
                PoliceActiveMinCount = policeConfig.PoliceActiveMinCount,
                PoliceActiveMaxCount = policeConfig.PoliceActiveMaxCount,
                PoliceLeaveMinCount = policeConfig.PoliceLeaveMinCount,
                PoliceLeaveMaxCount = policeConfig.PoliceLeaveMaxCount,
                BriberyMinCoinPortion = policeConfig.BriberyMinCoinPortion,
                BriberyMaxCoinPortion = policeConfig.BriberyMaxCoinPortion,
                BriberyMinSuccessChance = policeConfig.BriberyMinSuccessChance,
                BriberyMaxSuccessChance = policeConfig.BriberyMaxSuccessChance,
                JailTime = policeConfig.JailTime,
                FailBriberyJailTime = policeConfig.FailBriberyJailTime,
            };
        }

        public static System.Collections.Generic.IEnumerable<PoliceConfig> GetAll()
        {
            // Rows are read eagerly, and each enumeration runs Map again, yielding new objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.PoliceConfig>().ToList().Select(x => Map(x));
        }
    }
}
