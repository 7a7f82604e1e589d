/*
 * Loads every bubble_text row through the shared connection on IDataAccessObjectExtensionMethods
 * and turns each row into a Business.BubbleText, copying all six fields one to one.
 */
using System.Linq;
using Melsatra.Data;
using TTB.Business;

namespace TTB.Models
{
    public static class BubbleTextDao
    {
        private static Business.BubbleText Map(DB.BubbleText bubbleText)
        {
            return new Business.BubbleText
            {
                BubbleTextId = bubbleText.BubbleTextId,
                BubbleTextKey = bubbleText.BubbleTextKey,
                BubbleTextType = bubbleText.BubbleTextType,
                BubbleCharacterType = bubbleText.BubbleCharacterType,
                TraderId = bubbleText.TraderId,
                Text = bubbleText.Text
            };
        }
        
        /// <summary>
        /// Raw Data Manipulation
        /// </summary>
        
        public static System.Collections.Generic.IEnumerable<Business.BubbleText> GetAll()
        {
            // ToList runs the query once, but the Select stays lazy, so Map builds new objects
            // each time the result is enumerated.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.BubbleText>().ToList().Select(x => Map(x));
        }
    }
}
