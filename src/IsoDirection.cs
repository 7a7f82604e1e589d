/// <summary>
/// Compass directions 0 to 3, then Up and Down take 4 and 5 implicitly.
/// </summary>
public enum IsoDirection
{
    North = 0,
    East = 1,
    South = 2,
    West = 3,
    Up,
    Down
}
