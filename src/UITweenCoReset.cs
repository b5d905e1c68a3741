/*
 * Restarts the colour tween from its start, playing forward, on every enable.
 */
using UnityEngine;

public class UITweenCoReset : Actor 
{
	public TweenColor TweenCo;
	#region Functions
	void OnEnable()
	{
		TweenCo.Reset();
		TweenCo.Play(true);
	}
	#endregion
}
