// Stand-in for UnityEngine (Unity 4 era): ParticleSystem (Shuriken). No particles are drawn; its play state and
// time advance each frame, so it finishes after its duration (and its particles' lifetime) unless it loops.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A particle effect: plays on activation when playOnAwake, runs duration seconds (forever if loop),
	/// and counts as alive until its last particles would have faded (startLifetime after emission ends).
	/// </summary>
	public class ParticleSystem : Component
	{
		#region Fields
		private float m_duration = 5f;
		private bool m_loop = true;
		private bool m_playOnAwake = true;
		private bool m_enableEmission = true;
		private float m_emissionRate = 10f;
		private float m_startLifetime = 5f;
		private float m_startDelay;
		private float m_playbackSpeed = 1f;
		[NonSerialized]
		private bool m_playing;
		[NonSerialized]
		private bool m_paused;
		[NonSerialized]
		private float m_time;
		[NonSerialized]
		private float m_aliveUntil = -1f;
		[NonSerialized]
		private int m_particleCount;
		#endregion

		#region Settings
		public float duration
		{
			get { return m_duration; }
			set { m_duration = value; }
		}

		public bool loop
		{
			get { return m_loop; }
			set { m_loop = value; }
		}

		public bool enableEmission
		{
			get { return m_enableEmission; }
			set { m_enableEmission = value; }
		}
		#endregion

		#region Control
		public void Play(bool InWithChildren)
		{
			if (!m_playing)
			{
				m_time = 0f;
			}
			m_playing = true;
			m_paused = false;
			m_particleCount = m_enableEmission ? (int)(m_emissionRate * m_startLifetime) : 0;
			ForChildren(InWithChildren, p => p.Play(false));
		}

		/// <summary>
		/// Stops emitting; particles already out fade over their lifetime.
		/// </summary>
		public void Stop(bool InWithChildren)
		{
			if (m_playing)
			{
				m_aliveUntil = Time.time + m_startLifetime;
			}
			m_playing = false;
			m_paused = false;
			ForChildren(InWithChildren, p => p.Stop(false));
		}

		private void ForChildren(bool InWithChildren, Action<ParticleSystem> InAction)
		{
			if (!InWithChildren || (object)m_gameObject == null)
			{
				return;
			}
			ParticleSystem[] systems = m_gameObject.GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < systems.Length; ++i)
			{
				if ((object)systems[i] != this)
				{
					InAction(systems[i]);
				}
			}
		}
		#endregion

		#region Engine
		internal override bool NeedsTick
		{
			get { return true; }
		}

		internal override void EngineEnable()
		{
			if (m_playOnAwake)
			{
				Play(false);
			}
		}

		internal override void EngineDisable()
		{
			m_playing = false;
			m_paused = false;
			m_aliveUntil = -1f;
		}

		internal override void EngineTick(float InDeltaTime)
		{
			if (!m_playing || m_paused)
			{
				return;
			}
			m_time += InDeltaTime * m_playbackSpeed;
			if (!m_loop && m_time >= m_startDelay + m_duration)
			{
				m_time = m_startDelay + m_duration;
				Stop(false);
			}
		}
		#endregion
	}
}
