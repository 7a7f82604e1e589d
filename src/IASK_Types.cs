using UnityEngine;

/// <summary>
/// ISN_SwipeDirection is used to defines recognised swipe directions.
/// </summary>
public enum ISN_SwipeDirection
{
    Up,
    Down,
    Left,
    Right
}

/// <summary>
/// Define the ISN_Bool is used native call parameters
/// become
/// </summary>
public enum ISN_Bool : int
{
    /// <summary>
    /// Yes is 0 and No is 1, the reverse of the usual true-as-1.
    /// </summary>
    Yes,
    No
}
