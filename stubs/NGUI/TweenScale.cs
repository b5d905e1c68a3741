// Stand-in for NGUI 2.x (TweenScale): tweens the object's local scale.
using UnityEngine;

/// <summary>
/// Scales transform.localScale from from to to.
/// </summary>
public class TweenScale : UITweener
{
	#region Variables
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	#endregion

	#region Properties
	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}
	#endregion

	#region Functions
	protected override void OnUpdate(float InFactor, bool InIsFinished)
	{
		transform.localScale = from * (1f - InFactor) + to * InFactor;
	}

	/// <summary>
	/// Scales the object from its current scale to InScale over InDuration seconds (at once if 0).
	/// </summary>
	public static TweenScale Begin(GameObject InGo, float InDuration, Vector3 InScale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(InGo, InDuration);
		comp.from = comp.scale;
		comp.to = InScale;

		if (InDuration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
	#endregion
}
