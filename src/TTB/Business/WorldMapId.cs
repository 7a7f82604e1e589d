namespace TTB.Business
{
    /// <summary>
    /// World map ids with a meaning of their own.
    /// </summary>
    public class WorldMapId
    {
        /// <summary>
        /// No world map: a quest whose location is Nil is not tied to a map.
        /// </summary>
        public const int Nil = 0;
    }
}
