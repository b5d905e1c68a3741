// Stand-in for NGUI 2.x (TweenRotation): tweens the object's local rotation.
using UnityEngine;

/// <summary>
/// Turns transform.localRotation from the Euler angles from to the Euler angles to.
/// </summary>
public class TweenRotation : UITweener
{
	#region Variables
	public Vector3 from;
	public Vector3 to;
	#endregion

	#region Functions
	protected override void OnUpdate(float InFactor, bool InIsFinished)
	{
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), InFactor);
	}
	#endregion
}
