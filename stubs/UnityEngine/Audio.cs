// Stand-in for UnityEngine (Unity 4 era): AudioClip and AudioSource. There is no sound device: a source's play state
// and time advance each frame, so a clip that does not loop ends after its length.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A sound: a name and a length in seconds (missing art: one second).
	/// </summary>
	public sealed class AudioClip : Object
	{
		private float m_length = 1f;

		public AudioClip()
		{
		}

		public AudioClip(string InName, float InLength)
		{
			name = InName;
			m_length = InLength;
		}

		/// <summary>
		/// Length in seconds (settable so the host can give placeholders their sound's length).
		/// </summary>
		public float length
		{
			get { return m_length; }
			set { m_length = value; }
		}

		public int frequency
		{
			get { return 44100; }
		}

		public int channels
		{
			get { return 2; }
		}

		public int samples
		{
			get { return (int)(m_length * 44100f); }
		}

		public bool isReadyToPlay
		{
			get { return true; }
		}
	}

	/// <summary>
	/// Plays a clip (silently): volume, pitch and loop are remembered, isPlaying and time follow the clip.
	/// </summary>
	public class AudioSource : Behaviour
	{
		#region Fields
		private AudioClip m_clip;
		private float m_volume = 1f;
		private float m_pitch = 1f;
		private bool m_loop;
		private bool m_mute;
		private bool m_playOnAwake = true;
		private bool m_ignoreListenerVolume;
		private int m_priority = 128;
		[NonSerialized]
		private bool m_playing;
		[NonSerialized]
		private bool m_paused;
		[NonSerialized]
		private float m_time;
		[NonSerialized]
		private float m_delay;
		[NonSerialized]
		private float m_oneShotUntil = -1f;
		#endregion

		#region Settings
		public AudioClip clip
		{
			get { return m_clip; }
			set { m_clip = value; }
		}

		public float volume
		{
			get { return m_volume; }
			set { m_volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_pitch; }
			set { m_pitch = value; }
		}

		public bool loop
		{
			get { return m_loop; }
			set { m_loop = value; }
		}

		public bool mute
		{
			get { return m_mute; }
			set { m_mute = value; }
		}

		public bool playOnAwake
		{
			get { return m_playOnAwake; }
			set { m_playOnAwake = value; }
		}

		public bool ignoreListenerVolume
		{
			get { return m_ignoreListenerVolume; }
			set { m_ignoreListenerVolume = value; }
		}

		public int priority
		{
			get { return m_priority; }
			set { m_priority = value; }
		}
		#endregion

		#region State
		/// <summary>
		/// Playing its clip (or a one-shot) and not paused.
		/// </summary>
		public bool isPlaying
		{
			get { return (m_playing && !m_paused) || Time.time < m_oneShotUntil; }
		}

		public float time
		{
			get { return m_time; }
			set { m_time = value; }
		}

		public void Play()
		{
			Play(0UL);
		}

		/// <summary>
		/// Plays the clip after InDelay samples at 44.1 kHz.
		/// </summary>
		public void Play(ulong InDelay)
		{
			if ((object)m_clip == null)
			{
				return;
			}
			m_playing = true;
			m_paused = false;
			m_time = 0f;
			m_delay = InDelay / 44100f;
		}

		public void PlayDelayed(float InDelay)
		{
			Play((ulong)(Math.Max(0f, InDelay) * 44100f));
		}

		public void PlayOneShot(AudioClip InClip)
		{
			PlayOneShot(InClip, 1f);
		}

		public void PlayOneShot(AudioClip InClip, float InVolumeScale)
		{
			if ((object)InClip != null)
			{
				m_oneShotUntil = Math.Max(m_oneShotUntil, Time.time + InClip.length / Math.Max(0.01f, Math.Abs(m_pitch)));
			}
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
			m_time = 0f;
			m_oneShotUntil = -1f;
		}

		public void Pause()
		{
			if (m_playing)
			{
				m_paused = true;
			}
		}

		public static void PlayClipAtPoint(AudioClip InClip, Vector3 InPosition)
		{
		}

		public static void PlayClipAtPoint(AudioClip InClip, Vector3 InPosition, float InVolume)
		{
		}
		#endregion

		#region Engine
		internal override bool NeedsTick
		{
			get { return true; }
		}

		internal override void EngineEnable()
		{
			if (m_playOnAwake && !m_playing)
			{
				Play();
			}
		}

		internal override void EngineDisable()
		{
			m_playing = false;
			m_paused = false;
		}

		internal override void EngineTick(float InDeltaTime)
		{
			if (!m_playing || m_paused)
			{
				return;
			}
			if (m_delay > 0f)
			{
				m_delay -= InDeltaTime;
				return;
			}
			m_time += InDeltaTime * m_pitch;
			float length = (object)m_clip == null ? 0f : m_clip.length;
			if (m_time >= length)
			{
				if (m_loop && length > 0f)
				{
					m_time -= length * (float)Math.Floor(m_time / length);
				}
				else
				{
					m_playing = false;
					m_time = 0f;
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// The ears of the scene; AudioListener.volume is the master volume (remembered only).
	/// </summary>
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;

		public static bool pause { get; set; }
	}
}
