/*
 * On enable, restarts the camera and close button tweens and fades the alpha tween over m_duration
 * seconds. When the fade ends, Disable deactivates m_screenshotGO.
 */
using UnityEngine;

public class UIScreenShot_Pat : Actor
{
	public float 			m_duration;

	public TweenAlpha		m_tweenAlpha;
	public TweenPosition	m_cameraBtnTween;
	public TweenPosition	m_closeBtnTween;
	public GameObject		m_screenshotGO;

	public void OnEnable()
	{
		ResetTweens();
		PlayTweens();

		if(m_tweenAlpha != null)
		{
			m_tweenAlpha.Reset();
			m_tweenAlpha.duration = m_duration;
			// Disable is called by name when the tween finishes.
			m_tweenAlpha.callWhenFinished = "Disable";
			m_tweenAlpha.Play(true);
		}
	}

	public void Disable()
	{

		SharedData.SetActive(m_screenshotGO, false);
	}

	public void ResetTweens()
	{
		m_cameraBtnTween.Reset();
		m_closeBtnTween.Reset();
	}

	public void PlayTweens()
	{
		m_cameraBtnTween.Play(true);
		m_closeBtnTween.Play(true);
	}
}
