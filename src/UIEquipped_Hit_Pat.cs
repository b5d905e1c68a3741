/*
 * A click plays the tween backward in 0.2 s. Return then plays it forward in 0.25 s and clears the
 * callback, so it runs once per hit.
 */
using UnityEngine;

public class UIEquipped_Hit_Pat : Actor
{
	public TweenPosition 	m_tween;

	#region Functions
	private void OnClick()
	{
		Hit();
	}

	private void Hit()
	{
		if(m_tween != null)
		{
			m_tween.duration = 0.2f;
		}
		m_tween.Play(false);
		m_tween.callWhenFinished = "Return";
	}

	private void Return()
	{
		if(m_tween != null)
		{
			m_tween.callWhenFinished = null;
		}
		m_tween.duration = 0.25f;
		m_tween.Play(true);
		
	}
	#endregion
}
