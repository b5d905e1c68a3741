using UnityEngine;

/// <summary>
/// Menu button: slides background and header away, then calls BtnClicked_Menu; OnDisable restores
/// the tweens.
/// </summary>
public class UI_Btn_Menu_pat : UI 
{
	public TweenPosition 	m_tweenup;
	public TweenPosition 	m_tweendwn;
	public TweenPosition 	m_tweenBG;
	public TweenPosition 	m_T_menuEtween;
	public TweenPosition 	m_TL_menuEtween;
	public TweenPosition 	m_L_menuEtween;
	public GameObject 		m_backButton;
	public GameObject 		m_replayButton;

	public UISprite			m_headerBG;

	public UIButtonMessage	m_pScript;

	Vector3 				m_replayPosNotActive = new Vector3 (0f,-370f,0);
	Vector3 				m_replayPosActive = new Vector3 (160f, -370f,0);

	Vector3 				m_tweenBgFrom = new Vector3(600f,0f,0f);
	Vector3 				m_tweenUpFrom = new Vector3(0,1000,0);
	Vector3 				m_tweenUpFromDisable = new Vector3(0,-650,0);



	#region Inherit Up Functions
	/// <summary>
	/// Places the button at x 160 when replay is shown, else at x 0, both at y -370.
	/// </summary>
	public override void Initialize ()
	{
		base.Initialize ();
		
		if(!m_replayButton.activeSelf) 
		{
			transform.localPosition = m_replayPosNotActive;
		}
		
		if(m_replayButton.activeSelf) 
		{
			transform.localPosition = m_replayPosActive;
		}
	}
	#endregion

	#region Functions
	void OnClick()
	{	
		// Set the tween from to the desired location
		if(m_tweenBG != null)
		{
			// Playing backward from (600,0,0) slides the background out before the callback fires.
			m_tweenBG.from = m_tweenBgFrom;
			m_tweenBG.Play(false);

			// Once tween finished run this function
			m_tweenBG.callWhenFinished = "BtnClicked_Menu";
		}

		// Disable the game resume/back button
		SharedData.SetActiveUI(m_backButton, false);

		if(m_tweenup != null)
		{
			// Played backward, the header ends at its from value, y 1000; OnDisable sets from to -650.
			m_tweenup.from = m_tweenUpFrom;
			m_tweenup.to = Vector3.zero;
			m_tweenup.Play(false);
		}

		if(m_tweendwn != null)
		{
			m_tweendwn.to = Vector3.zero;
		}

		SharedData.PlayTween(m_T_menuEtween, false);
		SharedData.PlayTween(m_TL_menuEtween, false);
		// Left panel plays forward while the top panels play back, so they move in opposite
		// directions.
		SharedData.PlayTween(m_L_menuEtween, true);


	}

	public override void OnDisable()
	{
		base.OnDisable();

		// Reset the tween position for future plays.
		if(m_tweenBG != null)
		{
			// The callback is cleared so the background tween does not call BtnClicked_Menu again
			// on later plays.
			m_tweenBG.from = Vector3.zero;
			m_tweenBG.callWhenFinished = null;
		}

		// Make sure that the game resume/back button is enabled on return to main screen.
		SharedData.SetActiveUI(m_backButton, true);

		// Reset the postion of the header		
		if(m_tweenup != null)
		{
			m_tweenup.from = m_tweenUpFromDisable;
		}

		// Enable the component that the ngui click will use
		if(m_pScript != null)
		{
			// Rankings disables this click handler, so it is re-enabled here on return.
			m_pScript.enabled = true;
		}
	}
	#endregion
}
