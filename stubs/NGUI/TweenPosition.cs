// Stand-in for NGUI 2.x (TweenPosition): tweens the object's local position.
using UnityEngine;

/// <summary>
/// Moves transform.localPosition from from to to.
/// </summary>
public class TweenPosition : UITweener
{
	#region Variables
	public Vector3 from;
	public Vector3 to;
	#endregion

	#region Properties
	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}
	#endregion

	#region Functions
	protected override void OnUpdate(float InFactor, bool InIsFinished)
	{
		transform.localPosition = from * (1f - InFactor) + to * InFactor;
	}

	/// <summary>
	/// Slides the object from where it is to InPos over InDuration seconds (at once if 0).
	/// </summary>
	public static TweenPosition Begin(GameObject InGo, float InDuration, Vector3 InPos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(InGo, InDuration);
		comp.from = comp.position;
		comp.to = InPos;

		if (InDuration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
	#endregion
}
