// Stand-in for the audio toolkit's AudioController: plays audio items by id in categories with their
// own volumes. There is no sound device, so it records what plays instead.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays audio items by id. Each play makes an AudioObject (a component on its own GameObject under
/// an "AudioController" object of the scene) that counts its clip length down in game time and then
/// stops: an item plays once in category "SFX" for 1 s (music: in "Music", looping).
/// Category volumes scale the volume of every object in the category. History lists every
/// AudioObject played (until ClearHistory), so the host and tests can see what played.
/// </summary>
public static class AudioController
{
	#region Fields
	public const string DEFAULT_CATEGORY = "SFX";
	public const string MUSIC_CATEGORY = "Music";
	public const float DEFAULT_CLIP_LENGTH = 1f;
	/// <summary>
	/// History keeps at most this many objects (the oldest are dropped), so a long run stays small.
	/// </summary>
	public const int HISTORY_LIMIT = 1000;

	private static readonly Dictionary<string, float> s_categoryVolumes = new Dictionary<string, float>();
	private static readonly List<AudioObject> s_live = new List<AudioObject>();
	private static readonly List<AudioObject> s_history = new List<AudioObject>();
	private static AudioObject s_currentMusic;
	private static GameObject s_root;
	#endregion

	#region Play
	public static AudioObject Play(string InAudioID)
	{
		return Play(InAudioID, 1f);
	}

	/// <summary>
	/// Plays the item once at the given volume, scaled by its category's volume. Never returns null.
	/// </summary>
	public static AudioObject Play(string InAudioID, float InVolume)
	{
		return Create(InAudioID, DEFAULT_CATEGORY, DEFAULT_CLIP_LENGTH, false, InVolume);
	}

	public static AudioObject PlayMusic(string InAudioID)
	{
		return PlayMusic(InAudioID, 1f);
	}

	/// <summary>
	/// Stops the music playing now and plays this item as the music, looping, in category "Music".
	/// </summary>
	public static AudioObject PlayMusic(string InAudioID, float InVolume)
	{
		StopMusic();
		s_currentMusic = Create(InAudioID, MUSIC_CATEGORY, DEFAULT_CLIP_LENGTH, true, InVolume);
		return s_currentMusic;
	}

	private static AudioObject Create(string InAudioID, string InCategory, float InClipLength, bool InLoop, float InVolume)
	{
		if (s_root == null)
		{
			s_root = new GameObject("AudioController");
		}
		GameObject _owner = new GameObject("AudioObject " + InAudioID);
		_owner.transform.parent = s_root.transform;
		AudioObject _audioObject = _owner.AddComponent<AudioObject>();
		_audioObject.Begin(InAudioID, InCategory, InClipLength, InLoop, InVolume);
		s_live.Add(_audioObject);
		s_history.Add(_audioObject);
		if (s_history.Count > HISTORY_LIMIT)
		{
			s_history.RemoveAt(0);
		}
		return _audioObject;
	}
	#endregion

	#region Stop
	/// <summary>
	/// Stops every object playing this item after fading it out over the given seconds. False when
	/// none was playing.
	/// </summary>
	public static bool Stop(string InAudioID, float InFadeOut)
	{
		bool _found = false;
		List<AudioObject> _live = GetLive();
		for (int i = 0; i < _live.Count; i++)
		{
			if (_live[i].audioID == InAudioID)
			{
				_live[i].Stop(InFadeOut);
				_found = true;
			}
		}
		return _found;
	}

	public static bool StopMusic()
	{
		return StopMusic(0f);
	}

	public static bool StopMusic(float InFadeOut)
	{
		if (s_currentMusic == null)
		{
			s_currentMusic = null;
			return false;
		}
		s_currentMusic.Stop(InFadeOut);
		s_currentMusic = null;
		return true;
	}
	#endregion

	#region Pause
	/// <summary>
	/// Pauses every object of the category (after fading out over the given seconds). Objects
	/// played later are not affected.
	/// </summary>
	public static void PauseCategory(string InCategory, float InFadeOut)
	{
		List<AudioObject> _live = GetLive();
		for (int i = 0; i < _live.Count; i++)
		{
			if (_live[i].category == InCategory)
			{
				_live[i].Pause(InFadeOut);
			}
		}
	}

	public static void UnpauseAll()
	{
		List<AudioObject> _live = GetLive();
		for (int i = 0; i < _live.Count; i++)
		{
			_live[i].Unpause();
		}
	}
	#endregion

	#region Queries
	/// <summary>
	/// True when an object of this item is playing (not paused, not finished).
	/// </summary>
	public static bool IsPlaying(string InAudioID)
	{
		List<AudioObject> _live = GetLive();
		for (int i = 0; i < _live.Count; i++)
		{
			if (_live[i].audioID == InAudioID && _live[i].isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every AudioObject played since the start or the last ClearHistory (the last HISTORY_LIMIT),
	/// in play order, finished ones included (their fields keep the last state).
	/// </summary>
	public static List<AudioObject> History
	{
		get { return s_history; }
	}

	public static void ClearHistory()
	{
		s_history.Clear();
	}
	#endregion

	#region Categories
	/// <summary>
	/// Sets a category's volume (0..1); it scales the volume of the category's objects at once.
	/// </summary>
	public static void SetCategoryVolume(string InCategory, float InVolume)
	{
		s_categoryVolumes[InCategory] = Mathf.Clamp01(InVolume);
	}

	/// <summary>
	/// A category's volume; 1 until it is set.
	/// </summary>
	public static float GetCategoryVolume(string InCategory)
	{
		float _volume;
		if (InCategory != null && s_categoryVolumes.TryGetValue(InCategory, out _volume))
		{
			return _volume;
		}
		return 1f;
	}
	#endregion

	#region Bookkeeping
	/// <summary>
	/// Called by an AudioObject when it stops or is destroyed.
	/// </summary>
	internal static void Remove(AudioObject InAudioObject)
	{
		s_live.Remove(InAudioObject);
		if (ReferenceEquals(s_currentMusic, InAudioObject))
		{
			s_currentMusic = null;
		}
	}

	/// <summary>
	/// The live objects, without those destroyed (for example by a scene load or an engine reset).
	/// </summary>
	private static List<AudioObject> GetLive()
	{
		for (int i = s_live.Count - 1; i >= 0; i--)
		{
			if (s_live[i] == null || !s_live[i].isPlaying && !s_live[i].IsPaused())
			{
				s_live.RemoveAt(i);
			}
		}
		return new List<AudioObject>(s_live);
	}
	#endregion
}
