/*
 * Restarts the position tween from its start on each enable, if one is assigned.
 */
using UnityEngine;

public class UITweenPosReset : Actor 
{
	public TweenPosition TweenPos;

	#region Functions
	void OnEnable()
	{
		if(TweenPos != null)
		{
			TweenPos.Reset();
			TweenPos.Play(true);
		}
	}
	#endregion
}
