/*
 * Restarts the rotation tween from its start, playing forward, on every enable.
 */
using UnityEngine;

public class UITweenRotReset : Actor 
{
	public TweenRotation TweenRot;

	#region Functions
	void OnEnable()
	{
		TweenRot.Reset();
		TweenRot.Play(true);
	}
	#endregion
}
