/*
 * Shows the HUD's unlocked items one at a time, then a final summary state. OnEnable starts at
 * index 0, and Play shows that item and starts the scale tween. When that tween ends, every item
 * but the last goes to TweenOut, whose position tween then calls PosTweenEnd; the last item calls
 * PosTweenEnd at once. PosTweenEnd advances the index and either plays the next item or calls
 * ShowAllUnlockedItems. The list must hold at least one item when the panel opens.
 */
using System;
using UnityEngine;

public class UI_Unlocked : UI
{
	public GameObject m_navigation;
	public GameObject m_itemLabelGO;
	public GameObject m_skipButton;
	public GameObject m_unlockedItemGO;
	public GameObject m_titleLabelGO;
	public GameObject m_FX;
	
	public UILocalize m_itemLabel;
	public UILocalize m_titleLabel;
	public UISprite m_itemSprite;

	private int m_currentUnlockIdx = 0;
	
	public TweenPosition m_posTween;
	public TweenScale m_scaleTween;
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		m_titleLabel.key = "youunlockeditems";
		m_titleLabel.Localize();

		// Each opening starts again from the first item.
		m_currentUnlockIdx = 0;

		GetNextData();
		
		Play ();
	}
	
	private DataHolder_Shop.ShopData m_currentData;
	
	private void GetNextData()
	{
		// Indexes without a bounds check; callers keep the index below UnlockedItems.Count.
		m_currentData = Core.GameManager.ObjectManager.HUD.UnlockedItems[m_currentUnlockIdx];
	}
	
	
	public void ShowAllUnlockedItems()
	{
		m_titleLabel.key = "unlocked";
		m_titleLabel.Localize();
		
		SharedData.SetActive(m_unlockedItemGO, false);
		SharedData.SetActive(m_itemLabelGO, false);
		SharedData.SetActive (m_titleLabelGO, false);
		
		SharedData.SetActive (m_titleLabelGO, true);
		
		SharedData.SetActive(m_navigation, true);
	}
	
	
	public void Play()
	{
		SharedData.SetActive(m_FX, true);
		
		GetNextData();
		
		ShowLabel ();
		
		m_itemLabel.key = m_currentData.m_locName;
		m_itemLabel.Localize();
		
		m_itemSprite.spriteName = m_currentData.m_spriteName;
		m_itemSprite.MakePixelPerfect();
		
		Color color = Color.white;
		// Power-ups take a tint from the boost color table at their own index; other items stay
		// white.
		if (m_currentData.m_type == DataHolder_Shop.EType.POWERUP)
			color = Core.GameManager.ObjectManager.DataHolderColor.m_boostColors[m_currentData.m_index];
		
		m_itemSprite.color = color;

		// Example: with 3 items, indices 0 and 1 end in TweenOut and slide away, while index 2
		// stays in place.
		if (m_currentUnlockIdx == Core.GameManager.ObjectManager.HUD.UnlockedItems.Count-1)
			m_scaleTween.callWhenFinished = "PosTweenEnd";
		else 
			m_scaleTween.callWhenFinished = "TweenOut";
	
		SharedData.PlayAudio ("Items Unlocked");	

		m_scaleTween.Play(true);
	}
	
	public void ShowLabel()
	{
		SharedData.SetActive(m_itemLabelGO, true);
	}
	
	public void HideLabel()
	{
		SharedData.SetActive(m_itemLabelGO, false);
	}
	
	
	public void TweenOut()
	{
		m_posTween.Reset ();
		m_posTween.Play (true);
		m_posTween.callWhenFinished = "PosTweenEnd";
	}
	
	public void PosTweenEnd()
	{
		if (m_currentUnlockIdx == Core.GameManager.ObjectManager.HUD.UnlockedItems.Count-1)
			SharedData.SetActive(m_FX, true);
		else 
			SharedData.SetActive(m_FX, false);
		
		HideLabel ();
		
		ResetTweens();
		
		m_currentUnlockIdx++;
		
		if (m_currentUnlockIdx < Core.GameManager.ObjectManager.HUD.UnlockedItems.Count)
			Play ();
		else 
			ShowAllUnlockedItems();
	}
	
	public void ResetTweens()
	{
		m_posTween.Reset ();
		m_scaleTween.Reset ();
	}
}
