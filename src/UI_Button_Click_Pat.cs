/*
 * Menu button that, on click, restarts its rotation and position tweens with m_functionName as the
 * finish callback. It sends the other buttons off at once and this button after a delay. OnEnable
 * restores the tween settings that a click changed, and OnDisable brings the play and eye buttons
 * back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Button_Click_Pat : UI 
{
	public GameObject 		m_targetGO; 
	public float			m_tweenTime;
	public float			m_thisbuttondelay;
	public string 			m_functionName;

	public TweenRotation 	m_rotTween;
	public TweenPosition 	m_posTween;
	public TweenPosition	m_otherbutton1;
	public TweenPosition	m_otherbutton2;
	public TweenPosition	m_otherbutton3;
	public TweenPosition	m_otherbutton4;
	public TweenPosition	m_thisbutton;
	public TweenPosition	m_playButtonTween;
	public TweenPosition 	m_eyeButtonTween;
	public Vector3 			m_rotTweenFrom = new Vector3(0f, 0f, -20f);
	public Vector3 			m_rotTweenTo = new Vector3(0f, 0f, 30f);

	Vector3 				m_eyeButtonTweenTo = new Vector3(150f, 0f, 0f);


	#region Functions
	/// <summary>
	/// Restores the rotation limits and a one-second duration, and clears callbacks so no finishing
	/// tween calls m_functionName until the next click.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		
		// Full reset of rotation values and call when finished bool
		if(m_rotTween != null)
		{
			m_rotTween.from = m_rotTweenFrom;
			m_rotTween.to = m_rotTweenTo;
			m_rotTween.duration = 1.00f;
			m_rotTween.callWhenFinished = null;
		}
		
		// Ensure the post events call when finished bool is null 
		if(m_posTween != null)
		{
			m_posTween.callWhenFinished = null;
		}
		
		if(m_eyeButtonTween != null)
		{
			m_eyeButtonTween.Reset();
		}
	}

	void OnClick()
	{
		// Rotation tweener
		if(m_rotTween != null)
		{
			m_rotTween.from = m_rotTweenFrom;
			m_rotTween.to = m_rotTweenTo;
			m_rotTween.duration = m_tweenTime;
			m_rotTween.Reset();
			m_rotTween.Play(true);		
			
			if(m_targetGO != null)
			{
				// Without m_targetGO, the tween keeps its current event receiver for
				// m_functionName.
				m_rotTween.eventReceiver = m_targetGO;
			}
			
			// Set after Play; the name is only used when the tween finishes.
			m_rotTween.callWhenFinished = m_functionName;
		}
		
		// Position tweener
		if(m_posTween != null)
		{
			m_posTween.Reset();
			m_posTween.Play(true);		
			m_posTween.callWhenFinished = m_functionName;
		}
		

		
				// Move the rest of the buttons off screen
		StartCoroutine(OtherButtons());
		
	}
	
	/// <summary>
	/// The other buttons and the play button run backward at once, and the eye button slides from
	/// zero to x 150. This button follows after m_thisbuttondelay seconds.
	/// </summary>
	public IEnumerator OtherButtons()
	{
		SharedData.PlayTween(m_otherbutton1, false);
		SharedData.PlayTween(m_otherbutton2, false);
		SharedData.PlayTween(m_otherbutton3, false);
		SharedData.PlayTween(m_otherbutton4, false);
		SharedData.PlayTween(m_playButtonTween, false);
		
		// Play the eye button tween
		if(m_eyeButtonTween != null)
		{
			m_eyeButtonTween.to = m_eyeButtonTweenTo;
			m_eyeButtonTween.from = Vector3.zero;
			m_eyeButtonTween.Play(true);
		}
		
		yield return new WaitForSeconds (m_thisbuttondelay);
		SharedData.PlayTween(m_thisbutton, false);
	}

	public override void OnDisable()
	{
		base.OnDisable();

		// Return the play button to its original position
		SharedData.PlayTween(m_playButtonTween, true);

		// Play the eye button tween
		if(m_eyeButtonTween != null)
		{
			// With both ends at zero, playing backward leaves the eye button at local zero.
			m_eyeButtonTween.to = Vector3.zero;
			m_eyeButtonTween.from = Vector3.zero;
			m_eyeButtonTween.Play(false); 
		}
	}

	#endregion
}
