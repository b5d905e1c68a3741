/*
 * Shows queued toast messages one at a time. AddToast queues a toast unless one with the same
 * localization key is already waiting, and Heartbeat starts the first one whenever none is
 * showing. Each toast tweens in, reverses through ToastReverse, and is removed in ToastReset.
 * After that, the next Heartbeat shows the next toast.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Toast : UI
{
	public class Toast
	{
		public string m_spriteL = string.Empty;
		public string m_spriteR = string.Empty;
		public string m_locKey = string.Empty;
		/// <summary>
		/// Seconds for the tween in and the tween out.
		/// </summary>
		public float m_timerIn = 1.5f;
		public float m_timerOut = 1.5f;
		public SharedData.EMenuAudio m_audioUnlock;
	}

	public GameObject m_toastGO;
	public TweenPosition m_tween;
	public UISprite m_spriteL;
	public UISprite m_spriteR;
	public UILocalize m_locKey;

	private bool m_showingToast;

	/// <summary>
	/// The toast on screen stays at index 0 until ToastReset removes it.
	/// </summary>
	public List<UI_Toast.Toast> m_toasts = new List<UI_Toast.Toast>();

	public void AddToast(UI_Toast.Toast InToast, bool IsItemUnlock = false)
	{
		bool alreadyShowing = false;
		
		// Duplicates are found by key alone, so a second toast with an empty key is also dropped.
		foreach(UI_Toast.Toast toast in m_toasts)
		{
			if(toast.m_locKey == InToast.m_locKey)
			{
				alreadyShowing = true;
				break;
			}
		}
		
		if(alreadyShowing == false)
		{
			// pick the appropriate sound (toast sound or unlock sound)
			if(IsItemUnlock == true)
			{
				InToast.m_audioUnlock = SharedData.EMenuAudio.UNLOCK;
			}
			else
			{
				InToast.m_audioUnlock = SharedData.EMenuAudio.TOAST;
			}

			m_toasts.Add(InToast);
		}
	}
	
	public override void Initialize()
	{
		base.Initialize();

		Core.GameManager.ObjectManager.Toast = this;
	}

	public override void Heartbeat()
	{
		base.Heartbeat();
		
		// SetToast reads m_toasts[0], so a toast is only started while the queue is non-empty.
		if( m_showingToast == false &&	m_toasts.Count > 0 )
		{
			ShowToast(true);

			SharedData.PlayMenuAudio(m_toasts[0].m_audioUnlock);
		}
	}
	
	public void ClearToasts()
	{
		m_toasts.Clear();
	}
	
	private void ShowToast(bool InShow)
	{
		m_showingToast = InShow;
		
		SharedData.SetActiveUI(m_tween.gameObject, m_showingToast);
		
		if(m_showingToast == true)
		{
			SetToast();
			
			m_tween.Play(true);
			
			if(m_toasts.Count > 0)
			{
				// The duration is set after Play; the tween picks it up on its next update.
				m_tween.duration = m_toasts[0].m_timerIn;
			}
			
			// When the tween-in ends, ToastReverse plays it backwards.
			m_tween.callWhenFinished = "ToastReverse";
		}
	}
	
	public void ToastReverse()
	{
		m_tween.Play(false);
		
		if(m_toasts.Count > 0)
		{
			m_tween.duration = m_toasts[0].m_timerOut;
		}
		
		m_tween.eventReceiver = gameObject;
		m_tween.callWhenFinished = "ToastReset";
	}
	
	public void ToastReset()
	{
		// Clearing the callback keeps a finished tween from calling ToastReset again.
		m_tween.callWhenFinished = string.Empty;
		
		if(m_toasts.Count > 0)
		{
			// Guarded because ClearToasts may have emptied the list while a toast was showing.
			m_toasts.RemoveAt(0);
		}
		
		ShowToast(false);
	}
	
	private void SetToast()
	{
		bool show = false;
		
		// An empty key or sprite name hides that element rather than showing it blank.
		show = (m_toasts[0].m_locKey.Length > 0);
		
		if(show == true)
		{
			m_locKey.key = m_toasts[0].m_locKey;
			m_locKey.Localize();
		}
		
		SharedData.SetActiveUI(m_locKey.gameObject, show);
		
		show = (m_toasts[0].m_spriteL.Length > 0);
		
		if(show == true)
		{
			m_spriteL.spriteName = m_toasts[0].m_spriteL;
			m_spriteL.MakePixelPerfect();
		}
		
		SharedData.SetActiveUI(m_spriteL.gameObject, show);
		
		show = (m_toasts[0].m_spriteR.Length > 0);
		
		if(show == true)
		{
			m_spriteR.spriteName = m_toasts[0].m_spriteR;
			m_spriteR.MakePixelPerfect();
		}
		
		SharedData.SetActiveUI(m_spriteR.gameObject, show);
	}
}
