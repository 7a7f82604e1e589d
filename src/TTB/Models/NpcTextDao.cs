/*
 * Loads every NPC text row and maps it to an NpcText keyed by TraderId and NpcTextType, which
 * carries its Text.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class NpcTextDao
    {
        private static NpcText Map(DB.NpcText npcText)
        {
            return new NpcText
            {
                NpcTextId = npcText.NpcTextId,
                TraderId = npcText.TraderId,
                NpcTextType = npcText.NpcTextType,
                Text = npcText.Text,
            };
        }

        public static System.Collections.Generic.IEnumerable<NpcText> GetAll()
        {
            // When several rows exist for one trader and type, all of them are returned.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.NpcText>().ToList().Select(x => Map(x));
        }
    }
}
