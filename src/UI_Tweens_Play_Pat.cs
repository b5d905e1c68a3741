/*
 * Each time the panel is enabled, runs the base UI enable step and then restarts its four position
 * tweens through SharedData.PlayTween.
 */
using UnityEngine;


public class UI_Tweens_Play_Pat : UI
{
	public TweenPosition m_tween1;
	public TweenPosition m_tween2;
	public TweenPosition m_tween3;
	public TweenPosition m_tween4;
	
	public override void OnEnable()
	{
		base.OnEnable ();
		
		SharedData.PlayTween(m_tween1, true, true);
		SharedData.PlayTween(m_tween2, true, true);
		SharedData.PlayTween(m_tween3, true, true);
		SharedData.PlayTween(m_tween4, true, true);
	}
	
}
