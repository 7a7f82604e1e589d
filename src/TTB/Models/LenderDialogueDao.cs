/*
 * Loads all lender dialogue rows and maps each one to a LenderDialogue that links dialogue text to
 * a lender by LenderId and TextType.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class LenderDialogueDao
    {
        /// <summary>
        /// Text is copied as stored, with no trimming and no null check.
        /// </summary>
        private static LenderDialogue Map(DB.LenderDialogue lenderDialogue)
        {
            return new LenderDialogue
            {
                LenderDialogueId = lenderDialogue.LenderDialogueId,
                LenderId = lenderDialogue.LenderId,
                TextType = lenderDialogue.TextType,
                Text = lenderDialogue.Text,
            };
        }

        public static System.Collections.Generic.IEnumerable<LenderDialogue> GetAll()
        {
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.LenderDialogue>().ToList().Select(x => Map(x));
        }
    }
}
