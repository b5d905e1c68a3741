// Stand-in for UnityEngine (Unity 4 era): ParticleSystem (Shuriken). No particles are drawn; its play state and
// time advance each frame, so it finishes after its duration unless it loops.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A particle effect: plays on activation, runs duration seconds (forever if loop).
	/// </summary>
	public class ParticleSystem : Component
	{
		#region Fields
		private float m_duration = 5f;
		private bool m_loop = true;
		private bool m_enableEmission = true;
		[NonSerialized]
		private bool m_playing;
		[NonSerialized]
		private float m_time;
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
			ForChildren(InWithChildren, p => p.Play(false));
		}

		public void Stop(bool InWithChildren)
		{
			m_playing = false;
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
			Play(false);
		}

		internal override void EngineDisable()
		{
			m_playing = false;
		}

		internal override void EngineTick(float InDeltaTime)
		{
			if (!m_playing)
			{
				return;
			}
			m_time += InDeltaTime;
			if (!m_loop && m_time >= m_duration)
			{
				m_time = m_duration;
				Stop(false);
			}
		}
		#endregion
	}
}
