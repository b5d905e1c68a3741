using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-run HUD. It shows the friends added for the run at their scores, offers the revive once the
/// dead player has sunk off screen (ScreenProgress REVIVE) or moves the end-of-run screens on to
/// SUMMARY, collects the shop items whose unlock height the run passed, and resumes a paused run.
/// </summary>
public class UI_Hud : UI
{
	#region Types
	/// <summary>
	/// A leaderboard entry added for the run; m_passed is set once the run's score goes past it.
	/// </summary>
	[Serializable]
	public class Friend
	{
		public string m_name = string.Empty;
		public int m_score;
		public bool m_isAnimalJam;
		public bool m_passed;
		[NonSerialized]
		public GameObject m_marker;
		[NonSerialized]
		public UILabel m_markerLabel;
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
	/// <summary>
	/// Names the next friend to beat and that friend's score.
	/// </summary>
	public UILabel m_labelNextFriend;
	/// <summary>
	/// Number of friends passed this run.
	/// </summary>
	public UILabel m_labelFriendsPassed;
	/// <summary>
	/// Marker spawned per friend (its first UILabel gets the name and score); the AnimalJam one
	/// falls back to the plain one. Both optional.
	/// </summary>
	public GameObject m_prefabFriendMarker;
	public GameObject m_prefabFriendMarkerAJ;
	/// <summary>
	/// Parent of the markers; the HUD root when empty.
	/// </summary>
	public Transform m_friendMarkerRoot;
	/// <summary>
	/// A marker shows while its friend is at most this many points ahead.
	/// </summary>
	public int m_friendMarkerRange = 500;
	/// <summary>
	/// Marker height above the root per point of score still to climb.
	/// </summary>
	public float m_friendMarkerUnitsPerPoint = 0.5f;
	#endregion

	#region Variables
	private List<Friend> m_friends = new List<Friend>();
	private List<DataHolder_Shop.ShopData> m_unlockedItems = new List<DataHolder_Shop.ShopData>();
	private bool m_reviveUsed;
	private bool m_reviveOffered;
	private bool m_deathHandled;
	private bool m_unlocksCollected;
	private int m_friendsPassed;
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

	public bool ReviveUsed
	{
		get { return m_reviveUsed; }
	}
	#endregion

	#region Unity (Heartbeat, etc...)
	public override void Initialize()
	{
		base.Initialize();

		SharedData.SetActiveUI(m_revivePanel, false);
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		if (Core.GameManager == null || Core.GameManager.ObjectManager == null || Core.GameManager.ObjectManager.Player == null)
		{
			return;
		}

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

		UpdateFriends();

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
			m_deathHandled = false;
			if (m_reviveOffered)
			{
				// Another screen took over (e.g. an error popup rerouted the progress).
				m_reviveOffered = false;
			}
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
		friend.m_name = InName == null ? string.Empty : InName;
		friend.m_score = InScore;
		friend.m_isAnimalJam = InIsAnimalJam;
		SpawnMarker(friend);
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
			if (data == null || !data.m_enabled || data.m_heightToUnlock < 0)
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

	private void SpawnMarker(Friend InFriend)
	{
		GameObject prefab = m_prefabFriendMarker;
		if (InFriend.m_isAnimalJam && m_prefabFriendMarkerAJ != null)
		{
			prefab = m_prefabFriendMarkerAJ;
		}

		if (prefab == null)
		{
			return;
		}

		GameObject marker = SharedData.Instance(prefab) as GameObject;
		if (marker == null)
		{
			return;
		}

		Transform parent = m_friendMarkerRoot;
		if (parent == null)
		{
			parent = m_root != null ? m_root.transform : transform;
		}

		marker.name = "Friend: " + InFriend.m_name;
		marker.transform.parent = parent;
		marker.transform.localPosition = SharedData.Zero;
		marker.transform.localRotation = SharedData.Identity;
		marker.transform.localScale = SharedData.One;

		InFriend.m_marker = marker;
		InFriend.m_markerLabel = marker.GetComponentInChildren<UILabel>();
		if (InFriend.m_markerLabel != null)
		{
			InFriend.m_markerLabel.text = InFriend.m_name + "\n" + SharedData.FormatNumber(InFriend.m_score);
		}
		SharedData.SetActiveUI(marker, false);
	}

	/// <summary>
	/// Marks the friends the run's score went past, places the markers of those just ahead and
	/// names the next one to beat.
	/// </summary>
	private void UpdateFriends()
	{
		if (Core.GameManager.ObjectManager.LevelManager == null)
		{
			return;
		}

		int score = Core.GameManager.ObjectManager.LevelManager.GetScore();
		Friend next = null;
		for (int i = 0; i < m_friends.Count; i++)
		{
			Friend friend = m_friends[i];
			if (!friend.m_passed && score > friend.m_score)
			{
				friend.m_passed = true;
				m_friendsPassed++;
			}

			int ahead = friend.m_score - score;
			bool showMarker = !friend.m_passed && ahead <= m_friendMarkerRange;
			if (friend.m_marker != null)
			{
				SharedData.SetActiveUI(friend.m_marker, showMarker);
				if (showMarker)
				{
					Vector3 pos = friend.m_marker.transform.localPosition;
					pos.y = ahead * m_friendMarkerUnitsPerPoint;
					friend.m_marker.transform.localPosition = pos;
				}
			}

			if (!friend.m_passed && (next == null || friend.m_score < next.m_score))
			{
				next = friend;
			}
		}

		if (m_labelNextFriend != null)
		{
			string text = string.Empty;
			if (next != null)
			{
				text = next.m_name + " " + SharedData.FormatNumber(next.m_score);
			}
			if (m_labelNextFriend.text != text)
			{
				m_labelNextFriend.text = text;
			}
			SharedData.SetActiveUI(m_labelNextFriend.gameObject, next != null);
		}

		if (m_labelFriendsPassed != null)
		{
			string passed = SharedData.FormatNumber(m_friendsPassed);
			if (m_labelFriendsPassed.text != passed)
			{
				m_labelFriendsPassed.text = passed;
			}
		}
	}
	#endregion
}
