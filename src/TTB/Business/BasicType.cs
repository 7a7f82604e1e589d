namespace TTB.Business
{
    /// <summary>
    /// The kinds of item an event store gives, as event_gacha.item_type names them.
    /// </summary>
    public static class BasicType
    {
        public const string TRADER = "Trader";
        public const string DECORATION = "Decoration";
        public const string PLAYER_CUSTOM = "PlayerCustom";
    }
}
