// Stand-in for the ClockStone Audio Toolkit's AudioController (global static class): plays are
// logged with the volume of their category ("Music" for music, "Sound" for the rest), which
// starts at 1. Music plays until stopped or replaced; a sound plays until stopped.
using System.Collections.Generic;
using UnityEngine;

public class AudioObject
{
	internal AudioObject()
	{
	}
}

public static class AudioController
{
	const string MusicCategory = "Music";
	const string SoundCategory = "Sound";

	static readonly Dictionary<string, float> _categoryVolumes = new Dictionary<string, float>();
	static readonly HashSet<string> _playing = new HashSet<string>();
	static string _music;

	public static AudioObject Play(string audioID)
	{
		_playing.Add(audioID);
		Debug.Log("AudioController stand-in: play " + audioID + " at volume " + GetCategoryVolume(SoundCategory));
		return new AudioObject();
	}

	public static bool Stop(string audioID)
	{
		if (audioID == _music)
			_music = null;
		return _playing.Remove(audioID);
	}

	public static bool IsPlaying(string audioID)
	{
		return _playing.Contains(audioID);
	}

	public static AudioObject PlayMusic(string audioID, float volume = 1, float delay = 0, float startTime = 0)
	{
		StopMusic();
		_music = audioID;
		_playing.Add(audioID);
		Debug.Log("AudioController stand-in: music " + audioID + " at volume " + volume * GetCategoryVolume(MusicCategory));
		return new AudioObject();
	}

	/// <summary>No playlist is set up here, so nothing plays.</summary>
	public static AudioObject PlayMusicPlaylist(string playlistName = null)
	{
		Debug.Log("AudioController stand-in: no music playlist");
		return null;
	}

	public static bool StopMusic()
	{
		if (_music == null)
			return false;
		_playing.Remove(_music);
		_music = null;
		return true;
	}

	public static float GetCategoryVolume(string name)
	{
		float volume;
		return _categoryVolumes.TryGetValue(name, out volume) ? volume : 1f;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		_categoryVolumes[name] = volume;
		Debug.Log("AudioController stand-in: " + name + " volume " + volume);
	}
}
