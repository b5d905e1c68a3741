// Stand-in for NGUI 2.x (UITweener): the base of the tweens, headless: the tween really advances
// each frame by the game time, samples its subclass and reports its end by name.
using UnityEngine;

/// <summary>
/// Base of the tweens. While enabled it moves its factor from 0 to 1 (forward) or 1 to 0
/// (backward) over duration seconds after delay. A Once tween that reaches its end calls
/// onFinished, sends callWhenFinished to eventReceiver and disables itself, unless the callback
/// started it again.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished(UITweener InTween);

	#region Variables
	public Method		method = Method.Linear;
	public Style		style = Style.Once;
	public bool			steeperCurves = false;
	public float		delay = 0f;
	public float		duration = 1f;
	/// <summary>
	/// Receives callWhenFinished; no message is sent while it is null.
	/// </summary>
	public GameObject	eventReceiver;
	/// <summary>
	/// Name of the method sent to eventReceiver when a Once tween ends; null or "" sends nothing.
	/// </summary>
	public string		callWhenFinished;
	public OnFinished	onFinished;

	private bool	m_started = false;
	private float	m_delayLeft = 0f;
	private float	m_duration = 0f;
	private float	m_amountPerDelta = 1f;
	private float	m_factor = 0f;
	#endregion

	#region Properties
	/// <summary>
	/// Signed change of the factor per second; recomputed when duration changes, keeping the
	/// direction.
	/// </summary>
	public float amountPerDelta
	{
		get
		{
			if (m_duration != duration)
			{
				m_duration = duration;
				float speed = (duration > 0f) ? 1f / duration : 1000f;
				m_amountPerDelta = (m_amountPerDelta < 0f) ? -speed : speed;
			}
			return m_amountPerDelta;
		}
	}

	/// <summary>
	/// Progress between from (0) and to (1).
	/// </summary>
	public float tweenFactor
	{
		get { return m_factor; }
		set { m_factor = Mathf.Clamp01(value); }
	}
	#endregion

	#region Functions
	void Update()
	{
		float delta = Time.deltaTime;

		if (!m_started)
		{
			m_started = true;
			m_delayLeft = delay;
		}

		if (m_delayLeft > 0f)
		{
			m_delayLeft -= delta;

			if (m_delayLeft > 0f)
			{
				return;
			}
			// Only the part of this frame after the delay moves the tween.
			delta = -m_delayLeft;
			m_delayLeft = 0f;
		}

		m_factor += amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (m_factor > 1f || m_factor < 0f)
			{
				m_factor -= Mathf.Floor(m_factor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1f)
			{
				m_factor = 1f - (m_factor - Mathf.Floor(m_factor));
				m_amountPerDelta = -m_amountPerDelta;
			}
			else if (m_factor < 0f)
			{
				m_factor = -m_factor;
				m_factor -= Mathf.Floor(m_factor);
				m_amountPerDelta = -m_amountPerDelta;
			}
		}

		if (style == Style.Once && (m_factor > 1f || m_factor < 0f))
		{
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);

			if (onFinished != null)
			{
				onFinished(this);
			}

			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}

			// A callback that played the tween again (the other way, or after a Reset) keeps it
			// running.
			if ((m_factor == 1f && m_amountPerDelta > 0f) || (m_factor == 0f && m_amountPerDelta < 0f))
			{
				enabled = false;
			}
		}
		else
		{
			Sample(m_factor, false);
		}
	}

	/// <summary>
	/// Applies the tween at the given factor, eased by method.
	/// </summary>
	public void Sample(float InFactor, bool InIsFinished)
	{
		float val = Mathf.Clamp01(InFactor);

		switch (method)
		{
		case Method.EaseIn:
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			if (steeperCurves)
			{
				val *= val;
			}
			break;
		case Method.EaseOut:
			val = Mathf.Sin(0.5f * Mathf.PI * val);
			if (steeperCurves)
			{
				val = 1f - val;
				val = 1f - val * val;
			}
			break;
		case Method.EaseInOut:
			val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI);
			if (steeperCurves)
			{
				val = val * 2f - 1f;
				float sign = (val < 0f) ? -1f : 1f;
				val = 1f - Mathf.Abs(val);
				val = 1f - val * val;
				val = sign * val * 0.5f + 0.5f;
			}
			break;
		case Method.BounceIn:
			val = Bounce(val);
			break;
		case Method.BounceOut:
			val = 1f - Bounce(1f - val);
			break;
		}

		OnUpdate(val, InIsFinished);
	}

	/// <summary>
	/// Runs the tween toward to (true) or back toward from (false) from where it is now.
	/// </summary>
	public void Play(bool InForward)
	{
		float speed = Mathf.Abs(amountPerDelta);
		m_amountPerDelta = InForward ? speed : -speed;
		enabled = true;
	}

	/// <summary>
	/// Puts the tween back at the start of its current direction (from when it last ran forward,
	/// to when it last ran backward) and restarts its delay.
	/// </summary>
	public void Reset()
	{
		m_started = false;
		m_factor = (m_amountPerDelta < 0f) ? 1f : 0f;
		Sample(m_factor, false);
	}

	/// <summary>
	/// Subclasses apply the eased factor to what they animate.
	/// </summary>
	protected abstract void OnUpdate(float InFactor, bool InIsFinished);

	/// <summary>
	/// Bounce easing: 0 at 0 and 1 at 1, with three rebounds on the way.
	/// </summary>
	private static float Bounce(float InVal)
	{
		if (InVal < 0.363636f)
		{
			return 7.5625f * InVal * InVal;
		}
		if (InVal < 0.727272f)
		{
			InVal -= 0.545454f;
			return 7.5625f * InVal * InVal + 0.75f;
		}
		if (InVal < 0.909090f)
		{
			InVal -= 0.818181f;
			return 7.5625f * InVal * InVal + 0.9375f;
		}
		InVal -= 0.9545454f;
		return 7.5625f * InVal * InVal + 0.984375f;
	}
	#endregion
}
