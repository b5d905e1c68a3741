// Stand-in for NGUI 2.x (SpringPanel): springs a clipped panel to a local position over frames.
using UnityEngine;

/// <summary>
/// Moves the panel's transform toward target a little every frame, shifting the clip rectangle
/// the other way so the visible window stays put, and stops (calling onFinished) once it is
/// within half a percent of the starting distance.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	#region Variables
	public Vector3		target = Vector3.zero;
	public float		strength = 10f;
	public OnFinished	onFinished;

	private float m_threshold = 0f;
	#endregion

	#region Functions
	void Update()
	{
		Transform trans = transform;

		if (m_threshold == 0f)
		{
			m_threshold = (target - trans.localPosition).magnitude * 0.005f;
		}

		bool finished = false;
		Vector3 before = trans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);

		if (m_threshold >= (after - target).magnitude)
		{
			after = target;
			enabled = false;
			finished = true;
		}

		trans.localPosition = after;

		UIPanel panel = GetComponent<UIPanel>();

		if (panel != null)
		{
			Vector3 offset = after - before;
			Vector4 clip = panel.clipRange;
			clip.x -= offset.x;
			clip.y -= offset.y;
			panel.clipRange = clip;
		}

		if (finished && onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// Starts (or retargets) the spring on the object's panel with the given strength.
	/// </summary>
	public static SpringPanel Begin(GameObject InGo, Vector3 InPos, float InStrength)
	{
		SpringPanel sp = InGo.GetComponent<SpringPanel>();

		if (sp == null)
		{
			sp = InGo.AddComponent<SpringPanel>();
		}

		sp.target = InPos;
		sp.strength = InStrength;
		sp.onFinished = null;
		sp.m_threshold = 0f;
		sp.enabled = true;
		return sp;
	}
	#endregion
}
