// Stand-in for UnityEngine (Unity 4 era): Animation, AnimationState and AnimationClip. Nothing moves, but each
// playing state's time really advances every frame, so clip ends, loops, fades and queues behave like Unity's.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A clip: a name, a length in seconds and its wrap mode. Missing art is a blank clip one second long.
	/// </summary>
	public sealed class AnimationClip : Object
	{
		#region Fields
		private float m_length = 1f;
		private WrapMode m_wrapMode = WrapMode.Default;
		#endregion

		#region Construction
		public AnimationClip()
		{
		}

		/// <summary>
		/// A placeholder clip of the given length (the host's stand-in for imported art).
		/// </summary>
		public AnimationClip(string InName, float InLength)
		{
			name = InName;
			m_length = InLength;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Length in seconds (settable here so the host can give placeholder clips their art's length).
		/// </summary>
		public float length
		{
			get { return m_length; }
			set { m_length = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set { m_wrapMode = value; }
		}
		#endregion
	}

	/// <summary>
	/// One clip's playback on an Animation: time, speed, weight, wrap mode, whether it plays.
	/// </summary>
	public sealed class AnimationState
	{
		#region Fields
		internal Animation m_animation;
		internal AnimationClip m_clip;
		internal string m_name;
		internal float m_time;
		internal float m_speed = 1f;
		internal float m_weight;
		internal bool m_enabled;
		internal WrapMode m_wrapMode = WrapMode.Default;
		internal int m_layer;
		/// <summary>Weight being faded to (negative: no fade).</summary>
		internal float m_fadeTarget = -1f;
		internal float m_fadeSpeed;
		#endregion

		#region Properties
		public string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public float length
		{
			get { return (object)m_clip == null ? 0f : m_clip.length; }
		}

		public float time
		{
			get { return m_time; }
			set { m_time = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? m_time / length : 0f; }
			set { m_time = value * length; }
		}

		public float speed
		{
			get { return m_speed; }
			set { m_speed = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set { m_wrapMode = value; }
		}
		#endregion

		#region Engine
		/// <summary>
		/// The wrap mode in force: the state's, else the clip's, else the Animation's, else Once.
		/// </summary>
		internal WrapMode EffectiveWrapMode()
		{
			if (m_wrapMode != WrapMode.Default)
			{
				return m_wrapMode;
			}
			if ((object)m_clip != null && m_clip.wrapMode != WrapMode.Default)
			{
				return m_clip.wrapMode;
			}
			if ((object)m_animation != null && m_animation.wrapMode != WrapMode.Default)
			{
				return m_animation.wrapMode;
			}
			return WrapMode.Once;
		}

		internal void StopAndRewind()
		{
			m_enabled = false;
			m_time = 0f;
			m_weight = 0f;
			m_fadeTarget = -1f;
		}
		#endregion
	}

	/// <summary>
	/// Plays clips on an object. Asking for an unknown clip (indexer, Play, CrossFade...) adds a blank one
	/// second clip of that name, so missing art still plays and ends. Enumerates its AnimationStates.
	/// </summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		#region Types
		/// <summary>
		/// A PlayQueued / CrossFadeQueued request waiting for the others to finish.
		/// </summary>
		private sealed class QueuedPlay
		{
			public string m_name;
			public bool m_crossFade;
			public float m_fadeLength;
			public PlayMode m_mode;
		}
		#endregion

		#region Fields
		private AnimationClip m_clip;
		private bool m_playAutomatically = true;
		private WrapMode m_wrapMode = WrapMode.Default;
		private List<AnimationState> m_states = new List<AnimationState>();
		private List<QueuedPlay> m_queue = new List<QueuedPlay>();
		#endregion

		#region Properties
		/// <summary>
		/// Wrap mode of the clips that have none of their own; setting it sets every state's.
		/// </summary>
		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set
			{
				m_wrapMode = value;
				for (int i = 0; i < m_states.Count; ++i)
				{
					m_states[i].m_wrapMode = value;
				}
			}
		}

		public bool isPlaying
		{
			get
			{
				for (int i = 0; i < m_states.Count; ++i)
				{
					if (m_states[i].m_enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// The state of the named clip; an unknown name adds a blank one second clip.
		/// </summary>
		public AnimationState this[string InName]
		{
			get { return GetState(InName, true); }
		}

		public IEnumerator GetEnumerator()
		{
			return m_states.ToArray().GetEnumerator();
		}
		#endregion

		#region Clips
		private AnimationState GetState(string InName, bool InCreate)
		{
			if (InName == null)
			{
				return null;
			}
			for (int i = 0; i < m_states.Count; ++i)
			{
				if (m_states[i].m_name == InName)
				{
					return m_states[i];
				}
			}
			if (!InCreate)
			{
				return null;
			}
			AddClip(new AnimationClip(InName, 1f), InName);
			return m_states[m_states.Count - 1];
		}

		public void AddClip(AnimationClip InClip, string InNewName)
		{
			if ((object)InClip == null)
			{
				return;
			}
			AnimationState state = GetState(InNewName, false);
			if (state == null)
			{
				state = new AnimationState();
				state.m_animation = this;
				state.m_name = InNewName;
				m_states.Add(state);
			}
			state.m_clip = InClip;
			state.m_wrapMode = InClip.wrapMode != WrapMode.Default ? InClip.wrapMode : m_wrapMode;
		}
		#endregion

		#region Playing
		public bool IsPlaying(string InName)
		{
			AnimationState state = GetState(InName, false);
			return state != null && state.m_enabled;
		}

		/// <summary>
		/// Plays the default clip (or the first one).
		/// </summary>
		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode InMode)
		{
			string name = (object)m_clip != null ? m_clip.name : (m_states.Count > 0 ? m_states[0].m_name : null);
			return name != null && Play(name, InMode);
		}

		public bool Play(string InName)
		{
			return Play(InName, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// Plays the clip at once, stopping the others of its layer (or all); one already playing keeps its time.
		/// </summary>
		public bool Play(string InName, PlayMode InMode)
		{
			AnimationState state = GetState(InName, true);
			StopOthers(state, InMode);
			if (!state.m_enabled)
			{
				state.m_time = 0f;
			}
			state.m_enabled = true;
			state.m_weight = 1f;
			state.m_fadeTarget = -1f;
			return true;
		}

		public void CrossFade(string InName)
		{
			CrossFade(InName, 0.3f, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// Fades the clip in and the others of its layer (or all) out over InFadeLength seconds; those stop
		/// playing when their fade ends.
		/// </summary>
		public void CrossFade(string InName, float InFadeLength, PlayMode InMode)
		{
			if (InFadeLength <= 0f)
			{
				Play(InName, InMode);
				return;
			}
			AnimationState state = GetState(InName, true);
			ClearQueue(state.m_layer, InMode);
			for (int i = 0; i < m_states.Count; ++i)
			{
				AnimationState other = m_states[i];
				if (other != state && other.m_enabled && (InMode == PlayMode.StopAll || other.m_layer == state.m_layer))
				{
					other.m_fadeTarget = 0f;
					other.m_fadeSpeed = 1f / InFadeLength;
				}
			}
			FadeIn(state, 1f, InFadeLength);
		}

		private void FadeIn(AnimationState InState, float InTargetWeight, float InFadeLength)
		{
			if (!InState.m_enabled)
			{
				InState.m_time = 0f;
				InState.m_weight = 0f;
				InState.m_enabled = true;
			}
			if (InFadeLength <= 0f)
			{
				InState.m_weight = InTargetWeight;
				InState.m_fadeTarget = -1f;
				if (InTargetWeight <= 0f)
				{
					InState.StopAndRewind();
				}
				return;
			}
			InState.m_fadeTarget = InTargetWeight;
			InState.m_fadeSpeed = Math.Abs(InTargetWeight - InState.m_weight) / InFadeLength;
			if (InState.m_fadeSpeed <= 0f)
			{
				InState.m_fadeSpeed = 1f / InFadeLength;
			}
		}

		public AnimationState PlayQueued(string InName)
		{
			return PlayQueued(InName, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// Plays the clip once every other clip has stopped (CompleteOthers) or now (PlayNow).
		/// </summary>
		public AnimationState PlayQueued(string InName, QueueMode InQueue, PlayMode InMode)
		{
			return Enqueue(InName, false, 0f, InQueue, InMode);
		}

		public AnimationState CrossFadeQueued(string InName)
		{
			return CrossFadeQueued(InName, 0.3f, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState CrossFadeQueued(string InName, float InFadeLength, QueueMode InQueue, PlayMode InMode)
		{
			return Enqueue(InName, true, InFadeLength, InQueue, InMode);
		}

		private AnimationState Enqueue(string InName, bool InCrossFade, float InFadeLength, QueueMode InQueue, PlayMode InMode)
		{
			AnimationState state = GetState(InName, true);
			if (InQueue == QueueMode.PlayNow || !isPlaying)
			{
				StartQueued(InName, InCrossFade, InFadeLength, InMode);
				return state;
			}
			QueuedPlay queued = new QueuedPlay();
			queued.m_name = InName;
			queued.m_crossFade = InCrossFade;
			queued.m_fadeLength = InFadeLength;
			queued.m_mode = InMode;
			m_queue.Add(queued);
			return state;
		}

		private void StartQueued(string InName, bool InCrossFade, float InFadeLength, PlayMode InMode)
		{
			List<QueuedPlay> kept = m_queue;
			m_queue = new List<QueuedPlay>();
			if (InCrossFade)
			{
				CrossFade(InName, InFadeLength, InMode);
			}
			else
			{
				Play(InName, InMode);
			}
			m_queue = kept;
		}

		private void StopOthers(AnimationState InState, PlayMode InMode)
		{
			ClearQueue(InState.m_layer, InMode);
			for (int i = 0; i < m_states.Count; ++i)
			{
				AnimationState other = m_states[i];
				if (other != InState && (InMode == PlayMode.StopAll || other.m_layer == InState.m_layer))
				{
					other.StopAndRewind();
				}
			}
		}

		private void ClearQueue(int InLayer, PlayMode InMode)
		{
			m_queue.RemoveAll(q => InMode == PlayMode.StopAll || GetState(q.m_name, true).m_layer == InLayer);
		}
		#endregion

		#region Engine
		internal override bool NeedsTick
		{
			get { return true; }
		}

		/// <summary>
		/// Plays the default clip when the object becomes active, if playAutomatically.
		/// </summary>
		internal override void EngineEnable()
		{
			if (m_playAutomatically && (object)m_clip != null && !isPlaying)
			{
				Play();
			}
		}

		/// <summary>
		/// Advances every playing state by deltaTime * speed: Once clips stop (and rewind) at their end,
		/// Loop / PingPong / ClampForever keep playing; fades move the weights; queued clips start when nothing
		/// else plays.
		/// </summary>
		internal override void EngineTick(float InDeltaTime)
		{
			AnimationState[] states = m_states.ToArray();
			for (int i = 0; i < states.Length; ++i)
			{
				AnimationState s = states[i];
				if (!s.m_enabled)
				{
					continue;
				}
				s.m_time += InDeltaTime * s.m_speed;
				if (s.m_fadeTarget >= 0f)
				{
					float step = s.m_fadeSpeed * InDeltaTime;
					if (Math.Abs(s.m_fadeTarget - s.m_weight) <= step)
					{
						s.m_weight = s.m_fadeTarget;
						s.m_fadeTarget = -1f;
						if (s.m_weight <= 0f)
						{
							s.StopAndRewind();
							continue;
						}
					}
					else
					{
						s.m_weight += s.m_weight < s.m_fadeTarget ? step : -step;
					}
				}
				WrapMode wrap = s.EffectiveWrapMode();
				if (wrap == WrapMode.Once && ((s.m_speed >= 0f && s.m_time >= s.length) || (s.m_speed < 0f && s.m_time <= 0f)))
				{
					s.StopAndRewind();
				}
			}
			if (m_queue.Count > 0 && !isPlaying)
			{
				QueuedPlay next = m_queue[0];
				m_queue.RemoveAt(0);
				StartQueued(next.m_name, next.m_crossFade, next.m_fadeLength, next.m_mode);
			}
		}
		#endregion
	}
}
