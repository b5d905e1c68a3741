/*
 * Slides three positioned widgets forward with their tweens when this object is enabled and back
 * in reverse when it is disabled, keeping them in step with its visibility.
 */
using UnityEngine;

public class UI_Rankings_HideOtherUI : UI
{
	public TweenPosition m_tweenpos_TL;
	public TweenPosition m_tweenpos_TR;
	public TweenPosition m_tweenpos_InGame_TL;

	public override void OnEnable()
	{
		base.OnEnable();
		
		SharedData.PlayTween(m_tweenpos_TL, true );
		SharedData.PlayTween(m_tweenpos_TR, true );
		SharedData.PlayTween(m_tweenpos_InGame_TL, true );
		
	}

	public override void OnDisable()
	{
		base.OnDisable();
		
		SharedData.PlayTween(m_tweenpos_TL, false );
		SharedData.PlayTween(m_tweenpos_TR, false );
		SharedData.PlayTween(m_tweenpos_InGame_TL, false );
	}

}
