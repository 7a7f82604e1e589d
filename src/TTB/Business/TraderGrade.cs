namespace TTB.Business
{
    /// <summary>
    /// The values of trader.trader_grade.
    /// </summary>
    public static class TraderGrade
    {
        public const string Normal = "Normal";
        public const string Premium = "Premium";
    }
}
