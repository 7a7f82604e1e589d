using UnityEngine;

namespace TTB.Business
{
   /// <summary>
   /// Lists the currency names and turns each one into its UI localisation key.
   /// </summary>
   public class CurrencyType
    {
		public const string Coin = "Coin";
		public const string Gem = "Gem";
		public const string Learning = "Learning";
        public const string Token = "Token";
        public const string Key = "Key";

		/// <summary>
		/// Maps a currency name to a UI key by exact comparison; for example, Token gives
		/// UI_Common_Token. Unknown or null input returns string.Empty, so callers should check for
		/// an empty result.
		/// </summary>
		public static string GetKey(string type)
		{
            if (type == Coin)
            {
                return "UI_Common_Coin";
            }
            else if(type == Gem)
            {
                return "UI_Common_Gem";
            }
            else if(type == Learning)
            {
                return "UI_Common_Learning";
            }
            else if (type == Token)
            {
                return "UI_Common_Token";
            }
            else if (type == Key)
            {
                return "UI_Common_Key";
            }

            return string.Empty;
        }
    }
}
