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

	#region Functions
	protected override void OnUpdate(float InFactor, bool InIsFinished)
	{
		transform.localScale = from * (1f - InFactor) + to * InFactor;
	}
	#endregion
}
