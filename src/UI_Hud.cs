using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-run HUD. It holds the friends added for the run, offers the revive once the dead player has
/// sunk off screen (ScreenProgress REVIVE) or moves the end-of-run screens on to SUMMARY, collects
/// the shop items whose unlock height the run passed, and resumes a paused run.
/// </summary>
public class UI_Hud : UI
{
	#region Types
	/// <summary>
	/// A leaderboard entry added for the run.
	/// </summary>
	public class Friend
	{
		public string m_name;
		public int m_score;
		public bool m_isAnimalJam;
	}
	#endregion

	#region Inspector
	/// <summary>
	/// Everything of the HUD; shown only in GAMEPLAY.
	/// </summary>
	public GameObject m_root;
	/// <summary>
	/// Revive offer with the BtnClicked_Revive and BtnClicked_NoRevive buttons.
	/// </summary>
	public GameObject m_revivePanel;
	#endregion

	#region Variables
	private List<Friend> m_friends = new List<Friend>();
	private List<DataHolder_Shop.ShopData> m_unlockedItems = new List<DataHolder_Shop.ShopData>();
	private bool m_reviveUsed;
	private bool m_reviveOffered;
	private bool m_deathHandled;
	private bool m_unlocksCollected;
	#endregion

	#region Properties
	/// <summary>
	/// Shop items unlocked by this run's height, in shop order; shown by UI_Results and
	/// UI_Unlocked after the summary.
	/// </summary>
	public List<DataHolder_Shop.ShopData> UnlockedItems
	{
		get { return m_unlockedItems; }
	}

	public List<Friend> Friends
	{
		get { return m_friends; }
	}

	/// <summary>
	/// True while the revive panel waits for an answer.
	/// </summary>
	public bool ReviveOffered
	{
		get { return m_reviveOffered; }
	}
	#endregion

	#region Unity (Heartbeat, etc...)
	public override void Heartbeat()
	{
		base.Heartbeat();

		Actor_Player player = Core.GameManager.ObjectManager.Player;
		Actor_Player.EScreenProgress progress = player.ScreenProgress;
		bool inGameplay = Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY;
		// The HUD gives way to the end-of-run screens once the run has moved past the revive.
		bool inRun = player.Alive || progress == Actor_Player.EScreenProgress.UNASSIGNED || progress == Actor_Player.EScreenProgress.REVIVE;
		SharedData.SetActiveUI(m_root, inGameplay && inRun);

		if (!inGameplay)
		{
			SharedData.SetActiveUI(m_revivePanel, false);
			return;
		}

		if (progress == Actor_Player.EScreenProgress.REVIVE)
		{
			// The player sets REVIVE once, when the sunken body leaves the screen.
			if (!m_deathHandled)
			{
				m_deathHandled = true;
				OnDeath();
			}
		}
		else
		{
			// Also when another screen took over (e.g. an error popup rerouted the progress).
			m_deathHandled = false;
			m_reviveOffered = false;
		}

		SharedData.SetActiveUI(m_revivePanel, m_reviveOffered);

		// Whichever screen the end of the run reached, the unlocks are known before the
		// results show them.
		if (!player.Alive && player.InGamePlay &&
			progress != Actor_Player.EScreenProgress.UNASSIGNED &&
			progress != Actor_Player.EScreenProgress.REVIVE)
		{
			CollectUnlockedItems();
		}
	}
	#endregion

	#region Public Functions
	/// <summary>
	/// Unpauses a paused run (options closed, error closed, app resumed).
	/// </summary>
	public void ResumeGameplay()
	{
		Core.GameManager.SetPaused(false);
	}

	/// <summary>
	/// Adds a leaderboard entry to beat this run.
	/// </summary>
	public void AddFriend(string InName, int InScore, bool InIsAnimalJam)
	{
		Friend friend = new Friend();
		friend.m_name = InName;
		friend.m_score = InScore;
		friend.m_isAnimalJam = InIsAnimalJam;
		m_friends.Add(friend);
	}
	#endregion

	#region Buttons
	/// <summary>
	/// Takes the offered revive: the player jumps back with the region's revive jump.
	/// </summary>
	public void BtnClicked_Revive()
	{
		if (!m_reviveOffered)
		{
			return;
		}

		m_reviveOffered = false;
		m_reviveUsed = true;
		SharedData.SetActiveUI(m_revivePanel, false);
		Core.GameManager.ObjectManager.Player.Revive();
	}

	/// <summary>
	/// Declines the revive and goes on to the summary.
	/// </summary>
	public void BtnClicked_NoRevive()
	{
		if (!m_reviveOffered)
		{
			return;
		}

		m_reviveOffered = false;
		MoveToSummary();
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// The revive is free and once per run. A run that ended by its mode's own rule (GEMS time
	/// out, SPEED height reached) cannot be revived, since the same rule would end it again.
	/// </summary>
	private void OnDeath()
	{
		SharedData.PlayMusic("Music Fail");

		bool modeFinished = false;
		UI_Menu.EModeType mode = Core.GameManager.ObjectManager.Menu.ModeIdx;
		if (mode == UI_Menu.EModeType.GEMS && (float)Core.GameManager.ObjectManager.Player.TimeRemaining <= 0.0f)
		{
			modeFinished = true;
		}
		else if (mode == UI_Menu.EModeType.SPEED && (int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= (int)Core.StatManager.SpeedHeight)
		{
			modeFinished = true;
		}

		if (!m_reviveUsed && !modeFinished)
		{
			m_reviveOffered = true;
		}
		else
		{
			MoveToSummary();
		}
	}

	private void MoveToSummary()
	{
		SharedData.SetActiveUI(m_revivePanel, false);
		CollectUnlockedItems();
		Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.SUMMARY;
	}

	/// <summary>
	/// Unlocks, once per run, every enabled item whose unlock height this run passed and that was
	/// still locked, and lists it in UnlockedItems.
	/// </summary>
	private void CollectUnlockedItems()
	{
		if (m_unlocksCollected)
		{
			return;
		}
		m_unlocksCollected = true;

		int height = (int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
		List<DataHolder_Shop.ShopData> shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData;
		for (int i = 0; i < shopData.Count; i++)
		{
			DataHolder_Shop.ShopData data = shopData[i];
			if (!data.m_enabled || data.m_heightToUnlock < 0)
			{
				continue;
			}

			if (height >= data.m_heightToUnlock && !Core.StatManager.ExternalGetShopDataIsUnlocked(data))
			{
				Core.StatManager.SetShopDataIsUnlocked(data);
				m_unlockedItems.Add(data);
			}
		}
	}
	#endregion
}
