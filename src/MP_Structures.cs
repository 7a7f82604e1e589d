/// <summary>
/// Music playback state, repeat and shuffle enums. Repeat and shuffle both reserve 0 for Default.
/// </summary>
public enum MP_MusicPlaybackState:int
{
	Stopped = 0,
	Playing = 1,
	Paused = 2,
	MPMInterrupted = 3,
	SeekingForward = 4,
	SeekingBackward = 5
};

public enum MP_MusicRepeatMode:int
{
	Default = 0,
	None = 1,
	One = 2,
	All = 3
};

public enum MP_MusicShuffleMode:int
{
	Default = 0,
	Off = 1,
	Songs = 2,
	Albums = 3
};
