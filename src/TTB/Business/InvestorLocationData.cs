namespace TTB.Business
{
    /// <summary>
    /// One stop of an investor's route: the world map and how far along the trip (0 to 1) it is
    /// reached. UserInvestor keeps the route as JSON in LocationPath.
    /// </summary>
    public class InvestorLocationData
    {
        public int WorldMapId { get; set; }
        public float Ratio { get; set; }
    }
}
