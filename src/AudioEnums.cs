using System;

/// <summary>
/// A <see cref="ClipPlaybackItem"/> refers to individual <see cref="AudioClip"/>, whereas
/// an <see cref="ItemCollectionPlaybackItem"/> refers to a collection of clips defined in
/// an <see cref="AudioItem"/>.
/// </summary>
public enum AudioSubItemType
{
    /// <summary>
    /// Clip is 0, so an unset sub item type reads as Clip.
    /// </summary>
    Clip,
    Item
}

/// <summary>
/// Disabled is 0, so an unset mode plays nothing. The values are implicit, so inserting a member
/// renumbers every member after it.
/// </summary>
public enum AudioPickSubItemMode
{
    /// <summary>
    /// Don't play this item at all!
    /// </summary>
    Disabled,

    /// <summary>
    /// Pick a random subitem from the possible ones every time this item is played.
    /// E.g. useful for footsteps.
    /// </summary>
    Random,

    /// <summary>
    /// Pick a random subitem from the possible ones every time this item is played,
    /// but don't pick the same subitem twice in a row. E.g. useful for footsteps.
    /// </summary>
    RandomNotSameTwice,

    /// <summary>
    /// Pick subitems in a predetermined order.
    /// </summary>
    Sequence,

    /// <summary>
    /// Pick subitems in a predetermined order, but randomize the start if this item has "looping" enabled
    /// </summary>
    SequenceWithRandomStart,

    /// <summary>
    /// Pick all of the items simultaneously
    /// </summary>
    AllSimultaneously,

    /// <summary>
    /// Pick two of the items simultaneously.
    /// </summary>
    /// <HelpLink>_DOCS/Manual_AudioItems.htm#subitem-modes</HelpLink>
    TwoSimultaneously,

    /// <summary>
    /// Start sequence with first sub item, then proceed with sequence
    /// </summary>
    StartLoopSequenceWithFirst,

    /// <summary>
    /// pick random not same twice to pick on and then return
    /// </summary>
    RandomNotSameTwiceOddsEvens,
}
