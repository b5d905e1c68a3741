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
	}

	/// <summary>
	/// Plays a clip (silently): volume, pitch and loop are remembered, isPlaying and time follow the clip.
	/// </summary>
	public class AudioSource : Behaviour
	{
		#region Fields
		private AudioClip m_clip;
		private float m_pitch = 1f;
		private bool m_loop;
		private bool m_playOnAwake = true;
		[NonSerialized]
		private bool m_playing;
		[NonSerialized]
		private bool m_paused;
		[NonSerialized]
		private float m_time;
		[NonSerialized]
		private float m_delay;
		#endregion

		#region State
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
}
