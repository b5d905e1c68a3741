/*
 * Restarts the scale tween from its start, playing forward, on every enable.
 */
using UnityEngine;

public class UITweenScReset : Actor 
{
	public TweenScale TweenSc;
	#region Functions
	void OnEnable()
	{
		TweenSc.Reset();
		TweenSc.Play(true);
	}
	#endregion
}
