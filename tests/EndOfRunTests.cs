/*
 * Plays offline runs through TestGame commands and checks what follows a death: the revive offer,
 * the summary's pickup bonus, the saved results row, unlock pages, name entry, replay, menu
 * reloads and the end rules of other modes. PlayUntil tries seeds until a run ends as a test
 * wants, Steer does the tilting, and ToLeaderboard declines the revive and carries the run on to
 * the leaderboard. The number of Next presses before a run picks the mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using P = Actor_Player.EScreenProgress;

/// <summary>
/// The end of a run: revive, summary, results, name entry, replay, unlocks and the modes' rules.
/// </summary>
public class EndOfRunTests
{
	/// <summary>
	/// Next moves the menu's mode on by one; Done closes the unlocks panel on the results screen.
	/// </summary>
	const string Next = "press UI_Menu.BtnClicked_ModeNext", Done = "press UI_Results.BtnClicked_UnlocksClose";

	/// <summary>
	/// These read through Core each time, so after a restart or reload they give the new objects.
	/// </summary>
	static ObjectManager Objects { get { return Core.GameManager.ObjectManager; } }
	static Actor_Player Player { get { return Objects.Player; } }
	static P Progress { get { return Player.ScreenProgress; } }
	static StatManager Stats { get { return Core.StatManager; } }
	static UI_Results Results { get { return Objects.Results; } }
	static LevelManager Level { get { return Objects.LevelManager; } }
	static int Height { get { return Level.HeightGainedInt; } }

	[Fact]
	public void ADeathOffersOneReviveThatJumpsBackAndIsCounted()
	{
		PlayUntil(() => true);
		UI_Hud hud = Objects.HUD;
		Assert.True(hud.ReviveOffered && hud.m_revivePanel.activeInHierarchy);
		Assert.True(AudioController.IsPlaying("Music Fail"));
		Assert.Equal(Stats.LocalLeaderboardPlayers.Count, hud.Friends.Count);

		float y = Player.transform.position.y;
		Run("press UI_Hud.BtnClicked_Revive", "frames 20");
		Assert.True(Player.Alive && Player.transform.position.y > y);
		Assert.Equal(SharedData.FormatNumber(Height), Objects.TopBar.m_labelHeight.text);
		Run("pause");
		Assert.True(Core.GameManager.GetPaused());
		Run("resume");
		Assert.False(Core.GameManager.GetPaused());

		// With the revive used, a plain right tilt ends the run straight on the summary, with no
		// second offer.
		Steer(false);
		Assert.Equal(P.SUMMARY, Progress);
		ToLeaderboard();
		Assert.Equal(1, (int)Stats.GetHighestRevives());
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void TheSummaryAddsThePickupBonusOnceAndTheRunSavesItsPickupCounts()
	{
		List<int> used = null;
		// The assignment inside the lambda keeps the counts of the run that is chosen. Indexes 5
		// and 6 are jetpacks and magnets, and a run where the two differ lets the two saved counts
		// be told apart.
		PlayUntil(() => (used = Level.BonusesUsed)[5] != used[6]);
		int gems = Level.GemsGained, saved = Stats.GetGems(), bonus = 0;
		// The bonus is each kind's count times its use bonus, summed; for example, 2 jetpacks
		// worth 50 and 1 magnet worth 30 give 130.
		for (int i = 0; i < used.Count; i++)
		{
			bonus += used[i] * Objects.DataHolderPickup.m_pickups[i].m_useBonus;
		}
		AudioController.ClearHistory();
		ToLeaderboard();
		Assert.Equal(SharedData.FormatNumber(Height + gems + bonus), Results.Summary.m_labelScore.text);
		Assert.Equal(used.Count(n => n > 0), AudioController.History.Count(a => a.audioID == "Items Summary"));
		Assert.Equal(used[5], (int)Stats.GetHighestJetpacksPickup());
		Assert.Equal(used[6], (int)Stats.GetHighestMagnetsPickup());

		TestGame.Restart();
		// saved was read before the summary, so after the restart the saved gems must have grown
		// by exactly the bonus.
		Assert.Equal(saved + bonus, (int)Stats.GetGems());
	}

	[Fact]
	public void TheResultsSaveTheRunOnceAndShowItsRow()
	{
		PlayUntil(() => Level.GetScore() > 1000 && Level.BonusesUsed[6] > 0);
		int height = Height, magnets = Level.BonusesUsed[6];
		ToLeaderboard();
		int score = Level.GetScore();
		Assert.Equal(SharedData.FormatNumber(height), Results.m_labelScore.text);
		Assert.Equal(SharedData.FormatNumber((int)Stats.GetGems()), Results.m_labelBonus.text);
		Assert.Equal(SharedData.FormatNumber(score), Results.m_labelRecord.text);
		var board = Stats.LocalLeaderboardPlayers;
		// The run's row must appear exactly once, and its index is the rank, which the row shows
		// counting from 1.
		int rank = board.FindIndex(p => p.m_score == score);
		Assert.Single(board, p => p.m_score == score);
		Assert.True(Results.m_leaderboardFriends[rank].Edittable);
		Assert.Equal((rank + 1).ToString(), Results.m_leaderboardFriends[rank].m_labelRank.text);

		Run(Done, "frames 2", "keyboard Bob", "press UI_Results.BtnClicked_Buddies", "frames 2");
		Assert.True(Results.m_notLoggedIn.activeSelf);
		Run("press UI_Results.BtnClicked_Local", "press Friend: " + rank + ".BtnClicked", "frames 2");
		Assert.True(Results.m_friendDetails.m_details.activeSelf);
		Assert.Equal("Bob", Results.m_friendDetails.m_labelName.text);
		Assert.Equal(SharedData.FormatNumber(magnets), Results.m_friendDetails.m_labelMagnetAmount.text);
	}

	[Fact]
	public void UnlocksAreShownOneAfterAnotherAndPaged()
	{
		PlayUntil(() => Height >= 1000);
		// These are the shop items whose unlock height is above 0 and was reached by this run, in
		// shop order.
		var expected = Objects.DataHolderShop.m_shopData.Where(d => d.m_heightToUnlock > 0 && d.m_heightToUnlock <= Height).ToList();
		ToLeaderboard();
		Assert.Equal(expected, Objects.HUD.UnlockedItems);
		Assert.All(expected, d => Assert.True(Stats.ExternalGetShopDataIsUnlocked(d)));
		UI_Unlocked unlocked = Results.m_unlocksGO.GetComponent<UI_Unlocked>();
		var shown = new List<string>();
		// Samples the item label every five frames, at most 200 times, until the title turns to
		// unlocked. Each item stays up over several samples, hence Distinct.
		for (int i = 0; i < 200 && unlocked.m_titleLabel.key != "unlocked"; i++)
		{
			shown.Add(unlocked.m_itemLabel.key);
			Run("frames 5");
		}
		Assert.Equal(expected.Select(d => d.m_locName), shown.Distinct());

		string last = expected.Count + "/" + expected.Count;
		Assert.Equal(last, Results.m_labelUnlockedAmount.text);
		// Paging wraps: from the last item Next goes to 1, and Prev goes back to the last.
		Run("press UI_Results.BtnClicked_UnlockedNext", "frames 1");
		Assert.Equal("1/" + expected.Count, Results.m_labelUnlockedAmount.text);
		Run("press UI_Results.BtnClicked_UnlockedPrev", "frames 1");
		Assert.Equal(last, Results.m_labelUnlockedAmount.text);

		// Opened again, the screen starts from the first item.
		unlocked.gameObject.SetActive(false);
		unlocked.gameObject.SetActive(true);
		Assert.Equal(expected[0].m_locName, unlocked.m_itemLabel.key);
	}

	[Fact]
	public void ANewSpeedEntryRanksByTimeAndTakesOnlyASafeName()
	{
		PlayUntil(() => true, "type UI_Menu.m_inputName Ann", Next, Next, Next);
		ToLeaderboard();
		Run(Done, "frames 2");
		var board = Stats.LocalLeaderboardPlayers;
		Assert.Equal((float)Player.SurviveTime, board[0].m_gameModeTime);
		Assert.Equal("Ann", TouchScreenKeyboard.Current.text);

		// An empty name and the word tried next are refused and keep the keyboard open. A long
		// name is taken, cut to 13 characters.
		Run("keyboard ", "frames 2");
		Assert.True(TouchScreenKeyboard.visible);
		Run("keyboard beer", "frames 2");
		Assert.True(TouchScreenKeyboard.visible);
		Run("keyboard Bob the Kangaroo", "frames 2");
		Assert.False(TouchScreenKeyboard.visible);
		Assert.Equal("Bob the Kanga", board[0].m_name);

		TestGame.Restart();
		Assert.Equal("Bob the Kanga", Stats.GetName());
		Assert.Equal("Bob the Kanga", Stats.LocalLeaderboardPlayers[0].m_name);
	}

	[Fact]
	public void ReplayReloadsBehindTheLoadingScreenKeepingTheMode()
	{
		PlayUntil(() => true, Next);
		ToLeaderboard();
		Run(Done, "frames 2", "keyboard Bob", "frames 2");
		StatManager stats = Stats;
		int gems = stats.GetGems();
		GameObject old = Results.gameObject;

		Run("press UI_Results.BtnClicked_Replay", "frames 1");
		UI_Loading loading = GameObject.FindObjectOfType<UI_Loading>();
		Assert.Equal("Game", stats.Scene);
		Assert.NotNull(loading);
		Run("seconds 1.2");
		// After 1.2 s the old results object compares equal to null, Unity's test for a destroyed
		// object, while the loading screen is still up; a second later the loading screen is gone
		// too.
		Assert.True(old == null && loading != null);
		Run("seconds 1");
		Assert.True(loading == null);
		Assert.Same(stats, Stats);
		Assert.Equal(StatManager.ELocalStateManager.GAMEPLAY, stats.LocalStateManager);
		Assert.Equal(UI_Menu.EModeType.SURVIVOR, Objects.Menu.ModeIdx);
		Assert.Equal(gems, (int)stats.GetGems());
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void GemsEndsAtZeroAndSpeedAtItsHeightWithoutARevive()
	{
		Start(1, Next, Next);
		Run("seconds 1");
		Assert.StartsWith("1:59.", Objects.TopBar.m_labelHeight.text);
		// As if the player had stayed up for two minutes.
		Player.TimeRemaining = 0.5f;
		Run("seconds 4");
		Assert.Equal(0f, (float)Player.TimeRemaining);
		Assert.Equal(P.SUMMARY, Progress);
		Assert.Equal("0:00.000", Results.Summary.m_labelTime.text);

		Start(1, Next, Next, Next);
		for (int i = 0; i < 300 && Player.Alive; i++)
		{
			// As if the player had climbed to the speed height.
			Level.HeightGainedInt = Stats.SpeedHeight;
			Run("frames 1");
		}
		Run("seconds 4");
		Assert.Equal(P.SUMMARY, Progress);
		Assert.Equal(SharedData.FormatTimeMili(Player.SurviveTime), Results.Summary.m_labelScore.text);
	}

	[Fact]
	public void MenuReloadsAndEachModeKeepsItsRecordAndExtremeItsPlatforms()
	{
		PlayUntil(() => true);
		ToLeaderboard();
		int jump = Level.GetScore();
		Assert.Equal(SharedData.FormatNumber(jump), Results.m_labelRecord.text);
		Run(Done, "frames 2", "keyboard Bob", "press UI_Results.BtnClicked_Menu", "seconds 2.5");
		Assert.Equal(StatManager.ELocalStateManager.MENU, Stats.LocalStateManager);
		Assert.Null(GameObject.FindObjectOfType<UI_Loading>());
		Run(Next, Next, Next, Next, "press UI_Menu.BtnClicked_Play", "seconds 1");
		var before = GameObject.FindObjectsOfType<Platform>().ToList();
		Steer();
		// These are the prefab names of the platforms this mode may spawn. Spawned platforms are
		// matched by name prefix, and those present before Steer are left out.
		var names = new[] { 10, 11, 13, 26, 33, 34 }.Select(i => Objects.DataHolderPlatform.m_platforms[i].m_prefabPlatform.name);
		var spawned = GameObject.FindObjectsOfType<Platform>().Except(before).ToList();
		Assert.NotEmpty(spawned);
		Assert.All(spawned, p => Assert.Contains(names, n => p.name.StartsWith(n)));

		ToLeaderboard();
		int extreme = Level.GetScore();
		Assert.NotEqual(jump, extreme);
		Assert.Equal(SharedData.FormatNumber(extreme), Results.m_labelRecord.text);

		// A name typed and then cancelled is not kept: the saved name comes back.
		Run(Done, "frames 2");
		// Setting the text and wasCanceled directly acts as a cancel after typing.
		TouchScreenKeyboard.Current.text = "Zed";
		TouchScreenKeyboard.Current.wasCanceled = true;
		Run("frames 2");
		Assert.Equal("Bob", Stats.GetName());
		Assert.Contains(Stats.LocalLeaderboardPlayers, p => p.m_score == extreme && p.m_name == "Bob");
	}

	static string Run(params string[] InLines)
	{
		return TestGame.Run(InLines);
	}

	// A new game, offline, with the menu commands given, then a run started.
	static void Start(int InSeed, params string[] InMenu)
	{
		UnityEngine.Random.seed = InSeed;
		TestGame.Start();
		Run("network off");
		Run(InMenu);
		Run("press UI_Menu.BtnClicked_Play", "frames 2", "press UI_TopBar.BtnClicked_TutorialClose", "seconds 1");
	}

	// Plays new games until a run ends (the revive offer is up) as wanted.
	static void PlayUntil(Func<bool> InWanted, params string[] InMenu)
	{
		// Seeds 1 to 39 are tried in order, each in a new game, until a run's end passes both
		// checks.
		for (int seed = 1; seed < 40; seed++)
		{
			Start(seed, InMenu);
			Steer();
			if (Progress == P.REVIVE && InWanted())
			{
				return;
			}
		}
		Assert.Fail("no run ended as wanted");
	}

	// Tilts towards the highest platform below the player (or just right) until the run ends.
	static void Steer(bool InAim = true)
	{
		// Each step tilts for five frames, so the loop takes at most 360 steps. It stops once
		// Progress leaves UNASSIGNED, which happens when the run ends.
		for (int f = 0; f < 1800 && Progress == P.UNASSIGNED; f += 5)
		{
			Vector3 me = Player.transform.position;
			// FirstOrDefault gives the zero vector when no platform is below, so the player then
			// aims at x = 0.
			Vector3 to = GameObject.FindObjectsOfType<Platform>().Select(p => p.transform.position).Where(at => at.y < me.y).OrderBy(at => -at.y).FirstOrDefault();
			// Unlike in AccountTests, the offset is not doubled: a platform 0.4 left of the player
			// gives -0.4, and one 2 to the right gives 1.
			float tilt = InAim ? Mathf.Clamp(to.x - me.x, -1f, 1f) : 1f;
			Run("tilt " + tilt.ToString(CultureInfo.InvariantCulture), "frames 5");
		}
		Run("tilt 0", "frames 2");
		// If aiming kept the player alive through the whole loop, a plain right tilt then ends the
		// run. Steer(false) never recurses, so this goes one level deep.
		if (InAim && Progress == P.UNASSIGNED)
		{
			Steer(false);
		}
	}

	// Declines the revive, lets the summary count up and finish, and goes on to the board.
	static void ToLeaderboard()
	{
		Run("press UI_Hud.BtnClicked_NoRevive");
		// Polls every 30 frames, at most 60 times, until the summary's finish button shows.
		for (int i = 0; i < 60 && !Results.Summary.m_buttonFinish.activeSelf; i++)
		{
			Run("frames 30");
		}
		Run("seconds 2", "press UI_Summary.BtnClicked_SummaryFinish", "frames 1");
		// If the run unlocked the Joey, its popup comes first and must be closed before the board
		// can be reached.
		if (Progress == P.JOEY_UNLOCKED)
		{
			Run("press UI_TopBar.BtnClicked_JoeyUnlocked_Closed");
		}
		Run("frames 10");
		Assert.Equal(P.LEADERBOARD, Progress);
	}
}
