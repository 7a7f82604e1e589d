namespace TTB.Business
{
    /// <summary>
    /// Outfit slots, as player_custom.type names them.
    /// </summary>
    public class PlayerCustomType
    {
        public const string Head = "Head";
        public const string Body = "Body";
        public const string Accessory = "Accessory";
        public const string Fire = "Fire";

        /// <summary>
        /// Every slot, for code that goes through the whole outfit.
        /// </summary>
        public static readonly string[] PlayerCustomTypeArr = { Head, Body, Accessory, Fire };

        /// <summary>
        /// The values of player_custom.gender.
        /// </summary>
        public static class PlayerCustomGenderType
        {
            public const string Male = "Male";
            public const string Female = "Female";
        }
    }
}
