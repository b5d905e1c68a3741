/*
 * Replays the alpha tween through SharedData.PlayTween whenever the object is enabled.
 */
using UnityEngine;

public class UITweenAReset : Actor 
{
	public TweenAlpha TweenA;

	#region Functions
	void OnEnable()
	{
		SharedData.PlayTween(TweenA, true, true);
	}
	#endregion
}
