// The start: the part of the scene's NGUI button wiring that is not code of the game. In the
// Unity scene each popup's close button also carried a button-activate part that hid its popup;
// the game's handlers (UI_TopBar.BtnClicked_*) only decide what comes next. This component sits on
// the top bar's object, so the same button message reaches it and closes the popup.
using UnityEngine;

/// <summary>
/// Hides the popup whose close button was pressed, like the close buttons' activate wiring in the
/// scene: the error, login, Joey and gem popups and the tutorial. BtnClicked_ClosePopup is the
/// plain close of the simple popups; it closes one open popup of those (the front one in the
/// order they are stacked in the scene).
/// </summary>
public class PopupCloseButtons : MonoBehaviour
{
	#region Variables
	public UI_TopBar m_topBar;
	#endregion

	#region Buttons
	void BtnClicked_CloseError()
	{
		Close(m_topBar.m_popupError);
	}

	void BtnClicked_LoginClose()
	{
		Close(m_topBar.m_popupLogin);
	}

	void BtnClicked_TutorialClose()
	{
		Close(m_topBar.m_tutorial);
	}

	void BtnClicked_JoeyUnlocked_Closed()
	{
		Close(m_topBar.m_popupJoeyUnlocked);
	}

	void BtnClicked_JoeyTransfered_Closed()
	{
		Close(m_topBar.m_popupJoeyTransferred);
		Close(m_topBar.m_popupJoeyTransferredAccount);
	}

	void BtnClicked_ClosePopup()
	{
		GameObject[] popups =
		{
			m_topBar.m_popupNewsletter, m_topBar.m_popupJoeyTransferredAccount, m_topBar.m_popupJoeyRequirement,
			m_topBar.m_popupGemsTransfer, m_topBar.m_popupGemsNotEnough,
		};
		for (int i = popups.Length - 1; i >= 0; i--)
		{
			if (popups[i] != null && popups[i].activeSelf)
			{
				Close(popups[i]);
				return;
			}
		}
	}
	#endregion

	#region Functions
	private static void Close(GameObject InPopup)
	{
		if (InPopup != null && InPopup.activeSelf)
		{
			InPopup.SetActive(false);
		}
	}
	#endregion
}

/// <summary>
/// Stand-in for a banner's own show animation (the mode start and mode end banners): once shown it
/// stays for m_seconds of game time, then hides itself. The game only ever shows them.
/// </summary>
public class BannerTimer : MonoBehaviour
{
	#region Variables
	public float m_seconds = 2f;

	private float m_timer;
	#endregion

	#region Unity
	void OnEnable()
	{
		m_timer = m_seconds;
	}

	void Update()
	{
		m_timer -= Time.deltaTime;
		if (m_timer <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
	#endregion
}
