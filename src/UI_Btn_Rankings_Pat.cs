using UnityEngine;

/// <summary>
/// Rankings button: slides the background in from x -600, raises the header to y 46 and recolours
/// it.
/// </summary>
public class UI_Btn_Rankings_Pat: UI 
{
	public TweenPosition 	m_tweenup;
	public TweenPosition 	m_tweendwn;
	public UISprite			m_headerBG;
	public TweenPosition	m_tweenBG;
	public TweenPosition	m_T_menuEtween;
	public TweenPosition	m_TL_menuEtween;
	public UIButtonMessage	m_pScript;
	
	Color 					m_headerColor = new Color(66f / 255f, 52f / 255f, 33f / 255f, 1f);
	
	Vector3 				m_tweenBgFrom = new Vector3(-600f,0f,0f);

	Vector3 				m_tweenUpTo = new Vector3(0, 46, 0);
	#region Functions
	void OnClick()
	{	
		// Disable this components OnClick script
		if(m_pScript != null)
		{
			// Disabled to stop repeat clicks replaying the transition; UI_Btn_Menu_pat re-enables
			// it.
			m_pScript.enabled = false;
		}

		// Set the tween from to the desired location
		if(m_tweenBG != null)
		{
			m_tweenBG.duration = 0.5f;
			m_tweenBG.from = m_tweenBgFrom;
			// Cleared so the menu's BtnClicked_Menu callback is not run by this play.
			m_tweenBG.callWhenFinished = null;
			m_tweenBG.Play(true);
		}
		
		if(m_tweenup != null)
		{
			m_tweenup.to = m_tweenUpTo;
			m_tweenup.Play(true);
		}
		
		if(m_tweendwn != null)
		{
			// Setting to equal to from makes the down tween hold still instead of moving.
			m_tweendwn.to = m_tweendwn.from;
			m_tweendwn.Play(true);
		}

		// Set the header color of current panel to the rankings header color.
		if(m_headerBG != null)
		{
			m_headerBG.color = m_headerColor;
		}

		// Play menu tween panels
		SharedData.PlayTween(m_T_menuEtween, true);
		SharedData.PlayTween(m_TL_menuEtween, true);	
	}
	#endregion
}
