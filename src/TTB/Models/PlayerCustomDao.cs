/*
 * Fetches every player custom row through the shared connection and maps each one to a
 * PlayerCustom that carries sequence, gender, skill and unlock data plus an image name.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class PlayerCustomDao
    {
        /// <summary>
        /// Sequence is copied, but GetAll does not sort by it, so callers that need this order must
        /// sort the result themselves.
        /// </summary>
        private static PlayerCustom Map(DB.PlayerCustom playerCustom)
        {
            return new PlayerCustom
            {
                PlayerCustomId = playerCustom.PlayerCustomId,
                Sequence = playerCustom.Sequence,
                Gender = playerCustom.Gender,
                Type = playerCustom.Type,
                SkillId = playerCustom.SkillId,
                SkillAmount = playerCustom.SkillAmount,
                SkillRank = playerCustom.SkillRank,
                UnlockType = playerCustom.UnlockType,
                UnlockValue = playerCustom.UnlockValue,
                ImageName = playerCustom.ImageName,
            };
        }

        public static System.Collections.Generic.IEnumerable<PlayerCustom> GetAll()
        {
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.PlayerCustom>().ToList().Select(x => Map(x));
        }
    }
}
