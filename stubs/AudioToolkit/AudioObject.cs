// Stand-in for the audio toolkit's AudioObject: one playing instance of an audio item. With no sound
// device it keeps the state a sound would have: id, category, volume, play time, playing or paused.
using UnityEngine;

/// <summary>
/// One play of an audio item, on its own GameObject (made by AudioController). It counts play time
/// in game time; a non-looping object stops when its clip length has passed. Stopping destroys its
/// GameObject, so a held handle then compares equal to null, as the callers expect. FadeOut lowers
/// the volume to 0 over the given seconds, then stops (stopAfterFadeOut) or stays silent.
/// </summary>
public class AudioObject : MonoBehaviour
{
	#region Fields
	/// <summary>
	/// Whether FadeOut stops the object once the volume reaches 0. Defaults to true.
	/// </summary>
	public bool stopAfterFadeOut = true;

	private string m_audioID = string.Empty;
	private string m_category = AudioController.DEFAULT_CATEGORY;
	private float m_clipLength;
	private bool m_loop;
	private float m_playTime;
	private bool m_playing;
	private bool m_paused;

	// fade-out in progress: its length, how far it has run, what happens at its end
	private float m_fadeLength;
	private float m_fadeTime;
	private bool m_fading;
	private bool m_stopAfterThisFade;
	private bool m_pauseAfterThisFade;
	#endregion

	#region Properties
	public string audioID
	{
		get { return m_audioID; }
	}

	public string category
	{
		get { return m_category; }
	}

	public float clipLength
	{
		get { return m_clipLength; }
	}

	/// <summary>
	/// True while playing and not paused.
	/// </summary>
	public bool isPlaying
	{
		get { return m_playing && !m_paused; }
	}
	#endregion

	#region Control
	/// <summary>
	/// Starts playing; called by AudioController right after the component is added.
	/// </summary>
	internal void Begin(string InAudioID, string InCategory, float InClipLength, bool InLoop, float InVolume)
	{
		m_audioID = InAudioID ?? string.Empty;
		m_category = InCategory;
		m_clipLength = InClipLength;
		m_loop = InLoop;
		m_playTime = 0f;
		m_playing = true;
		m_paused = false;
	}

	public bool IsPaused()
	{
		return m_playing && m_paused;
	}

	/// <summary>
	/// Stops at once, or after fading out over the given seconds.
	/// </summary>
	public void Stop(float InFadeOut)
	{
		if (!m_playing)
		{
			return;
		}
		if (InFadeOut > 0f && !m_paused)
		{
			StartFade(InFadeOut, true, false);
			return;
		}
		m_playing = false;
		m_paused = false;
		m_fading = false;
		AudioController.Remove(this);
		Destroy(gameObject);
	}

	/// <summary>
	/// Fades the volume to 0 over the given seconds; then stops if stopAfterFadeOut is set.
	/// </summary>
	public void FadeOut(float InSeconds)
	{
		if (!m_playing)
		{
			return;
		}
		StartFade(InSeconds, stopAfterFadeOut, false);
	}

	/// <summary>
	/// Pauses at once, or after fading out over the given seconds. Play time does not advance while
	/// paused.
	/// </summary>
	public void Pause(float InFadeOut)
	{
		if (!m_playing || m_paused)
		{
			return;
		}
		if (InFadeOut > 0f)
		{
			StartFade(InFadeOut, false, true);
			return;
		}
		m_paused = true;
	}

	/// <summary>
	/// Resumes a paused object at full volume (a pending pause fade is cancelled).
	/// </summary>
	public void Unpause()
	{
		if (!m_playing)
		{
			return;
		}
		if (m_pauseAfterThisFade)
		{
			m_fading = false;
			m_pauseAfterThisFade = false;
		}
		if (m_paused)
		{
			m_paused = false;
		}
	}

	private void StartFade(float InSeconds, bool InStopAtEnd, bool InPauseAtEnd)
	{
		m_fading = true;
		m_fadeLength = Mathf.Max(InSeconds, 0f);
		m_fadeTime = 0f;
		m_stopAfterThisFade = InStopAtEnd;
		m_pauseAfterThisFade = InPauseAtEnd;
		if (m_fadeLength <= 0f)
		{
			EndFade();
		}
	}

	private void EndFade()
	{
		m_fading = false;
		if (m_stopAfterThisFade)
		{
			m_stopAfterThisFade = false;
			Stop(0f);
		}
		else if (m_pauseAfterThisFade)
		{
			m_pauseAfterThisFade = false;
			m_paused = true;
		}
	}
	#endregion

	#region Unity
	/// <summary>
	/// Advances play time and any fade by the frame's game time; a finished non-looping clip stops.
	/// </summary>
	private void Update()
	{
		if (!m_playing || m_paused)
		{
			return;
		}

		float _deltaTime = Time.deltaTime;
		m_playTime += _deltaTime;

		if (m_fading)
		{
			m_fadeTime += _deltaTime;
			if (m_fadeTime >= m_fadeLength)
			{
				EndFade();
				if (!m_playing)
				{
					return;
				}
			}
		}

		if (!m_loop && m_playTime >= m_clipLength)
		{
			Stop(0f);
		}
	}

	private void OnDestroy()
	{
		// Destroyed by a scene load or an engine reset: no longer playing.
		m_playing = false;
		m_paused = false;
		AudioController.Remove(this);
	}
	#endregion
}
