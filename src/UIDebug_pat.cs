/*
 * A click plays the rotation tween backward; when it ends, Disable hides both objects and clears
 * the callback so later plays skip it.
 */
using UnityEngine;

public class UIDebug_pat : Actor
{
	public TweenRotation 	m_rotTween;
	public GameObject 		m_buttonsObject;
	public GameObject 		m_closeButton;



	#region Functions
	void OnClick()
	{	

			m_rotTween.Play(false);
			m_rotTween.callWhenFinished = "Disable";
	}

	public void Disable()
	{
		m_rotTween.callWhenFinished = null;
		m_buttonsObject.SetActive(false);
		m_closeButton.SetActive(false);

	}

	
	#endregion
}
