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

	#region Functions
	protected override void OnUpdate(float InFactor, bool InIsFinished)
	{
		transform.localPosition = from * (1f - InFactor) + to * InFactor;
	}
	#endregion
}
