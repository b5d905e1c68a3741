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
		private float m_startSpeed = 5f;
		private float m_startSize = 1f;
		private float m_startDelay;
		private float m_startRotation;
		private float m_playbackSpeed = 1f;
		private float m_gravityModifier;
		private int m_maxParticles = 1000;
		private Color m_startColor = Color.white;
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

		public bool playOnAwake
		{
			get { return m_playOnAwake; }
			set { m_playOnAwake = value; }
		}

		public bool enableEmission
		{
			get { return m_enableEmission; }
			set { m_enableEmission = value; }
		}

		public float emissionRate
		{
			get { return m_emissionRate; }
			set { m_emissionRate = value; }
		}

		public float startLifetime
		{
			get { return m_startLifetime; }
			set { m_startLifetime = value; }
		}

		public float startSpeed
		{
			get { return m_startSpeed; }
			set { m_startSpeed = value; }
		}

		public float startSize
		{
			get { return m_startSize; }
			set { m_startSize = value; }
		}

		public float startDelay
		{
			get { return m_startDelay; }
			set { m_startDelay = value; }
		}

		public float startRotation
		{
			get { return m_startRotation; }
			set { m_startRotation = value; }
		}

		public Color startColor
		{
			get { return m_startColor; }
			set { m_startColor = value; }
		}

		public float playbackSpeed
		{
			get { return m_playbackSpeed; }
			set { m_playbackSpeed = value; }
		}

		public float gravityModifier
		{
			get { return m_gravityModifier; }
			set { m_gravityModifier = value; }
		}

		public int maxParticles
		{
			get { return m_maxParticles; }
			set { m_maxParticles = value; }
		}
		#endregion

		#region State
		public bool isPlaying
		{
			get { return m_playing && !m_paused; }
		}

		public bool isPaused
		{
			get { return m_paused; }
		}

		public bool isStopped
		{
			get { return !m_playing && !m_paused; }
		}

		public float time
		{
			get { return m_time; }
			set { m_time = value; }
		}

		/// <summary>
		/// Particles that would be on screen: the rate times the lifetime while emitting, plus Emit's bursts.
		/// </summary>
		public int particleCount
		{
			get { return IsAlive() ? Math.Max(m_particleCount, 1) : 0; }
		}

		public bool IsAlive()
		{
			return m_playing || Time.time < m_aliveUntil;
		}

		public bool IsAlive(bool InWithChildren)
		{
			return IsAlive();
		}
		#endregion

		#region Control
		public void Play()
		{
			Play(true);
		}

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

		public void Stop()
		{
			Stop(true);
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

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool InWithChildren)
		{
			m_paused = true;
			ForChildren(InWithChildren, p => p.Pause(false));
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool InWithChildren)
		{
			m_particleCount = 0;
			m_aliveUntil = -1f;
			ForChildren(InWithChildren, p => p.Clear(false));
		}

		/// <summary>
		/// Emits a burst: the system is alive for the particles' lifetime.
		/// </summary>
		public void Emit(int InCount)
		{
			m_particleCount += InCount;
			m_aliveUntil = Math.Max(m_aliveUntil, Time.time + m_startLifetime);
		}

		public void Simulate(float InTime)
		{
			m_time += InTime;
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
