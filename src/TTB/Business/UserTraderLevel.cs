/*
 * Holds one trader's level on each of ten world maps in fixed slots; UserTrader reads and writes
 * slot N as world map N.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of user_trader_level as Dao maps it.
    /// </summary>
    public class UserTraderLevel
    {
        public int TraderId { get; set; }
        public int LevelWm1 { get; set; }
        public int LevelWm2 { get; set; }
        public int LevelWm3 { get; set; }
        public int LevelWm4 { get; set; }
        public int LevelWm5 { get; set; }
        public int LevelWm6 { get; set; }
        public int LevelWm7 { get; set; }
        public int LevelWm8 { get; set; }
        public int LevelWm9 { get; set; }
        public int LevelWm10 { get; set; }
    }
}
