/*
 * Drives the top bar, options, toasts, tutorial, photo, popups and results screen through host
 * command strings passed to TestGame.Run. It then checks the live objects found through Core's
 * ObjectManager and StatManager, the audio history and the save folder. StartRun seeds Unity's
 * random generator, starts a fresh game with the network off, presses Play and closes the
 * tutorial, so tests built on it begin inside a run. Pause state is read from GameManager after
 * each step, and several tests restart over the same save folder to check what was kept. The
 * obscured prefs demo and HSLColor are tested on their own, without the menu.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using State = StatManager.ELocalStateManager;

/// <summary>
/// The top bar, options, toasts, tutorial, photo, pause and the small UI parts.
/// </summary>
public class UiTests
{
	/// <summary>
	/// These hold whole commands with "press" included, unlike the bare button names that ShopTests
	/// passes to its Press helper.
	/// </summary>
	private const string Gear = "press UI_TopBar.BtnClicked_Options";
	private const string Play = "press m_buttonPlay.OnClick";
	private const string CloseTutorial = "press m_tutorial/Btn_Close.OnClick";
	private const string CloseError = "press m_popupError/Btn_Close.OnClick";

	/// <summary>
	/// Looked up on every access, so after Restart these reach the new game's top bar and options
	/// panel.
	/// </summary>
	private static UI_TopBar TopBar { get { return Core.GameManager.ObjectManager.TopBar; } }

	private static bool Paused { get { return Core.GameManager.GetPaused(); } }

	private static UI_Options Options { get { return TopBar.m_options.GetComponent<UI_Options>(); } }

	private static bool Played(string InAudioId)
	{
		// True if any sound with this id has played since the history was last cleared; tests
		// clear it first so that earlier sounds do not count.
		return AudioController.History.Any(a => a.audioID == InAudioId);
	}

	// First Play, then the tutorial's close button: the run starts.
	private static void StartRun()
	{
		// A fixed seed makes the random parts of the run repeat the same way between tests.
		UnityEngine.Random.seed = 1;
		TestGame.Start();
		// The tutorial is up one frame after Play, so that frame comes before its close; the
		// second afterwards lets the run get under way.
		TestGame.Run("network off", Play, "frames 1", CloseTutorial, "seconds 1");
	}

	[Fact]
	public void OptionsPauseTheSlidersSetTheVolumesAndTheyAreKeptAfterABackOrAQuit()
	{
		TestGame.Start();
		TestGame.Run(Gear, "frames 1");
		Assert.True(TopBar.m_options.activeSelf && Paused);

		string shown = TestGame.Run("slide m_sliderMusic 0.25", "slide m_options/m_sliderSfx 0.5", "show");
		// A slider can be named by its bare name or a partial path; show reports both by full path
		// under UI Root. The volumes follow: music 0.25, with SFX and Ambience both at 0.50 from
		// the one SFX slider.
		Assert.Contains("sliders: UI Root/TopBar/m_options/m_sliderMusic 0.25, UI Root/TopBar/m_options/m_sliderSfx 0.50\n", shown);
		Assert.Contains("volumes: SFX 0.50, Ambience 0.50, Music 0.25\n", shown);

		TestGame.Run("press UI_Options.BtnClicked_OptionsBack", "seconds 1");
		Assert.False(TopBar.m_options.activeSelf || Paused);

		// The app is closed with the options open: the volumes are saved as it quits.
		TestGame.Run(Gear, "frames 1", "slide m_sliderMusic 0.75", "quit");
		TestGame.Restart();
		TestGame.Run(Gear, "frames 1");
		// The music value slid just before the quit, 0.75, survives the restart, even though the
		// options were never closed with Back.
		Assert.Equal(new[] { 0.75f, 0.5f }, new[] { Options.m_sliderMusic.sliderValue, Options.m_sliderSfx.sliderValue });
	}

	[Fact]
	public void OptionsInARunHoldItStillBackResumesItAndTheExitGoesToTheMenuThroughTheLoadingScreen()
	{
		StartRun();
		Transform player = Core.GameManager.ObjectManager.Player.transform;
		LevelManager level = Core.GameManager.ObjectManager.LevelManager;
		Vector3 at = player.position;
		int height = level.HeightGainedInt;
		TestGame.Run(Gear, "seconds 3");
		// After three seconds with the options open in a run, the exit button is shown, the player
		// has not moved and the height gained is unchanged.
		Assert.True(Paused && Options.m_exitAJJump.activeSelf);
		Assert.Equal(at, player.position);
		Assert.Equal(height, (int)level.HeightGainedInt);

		TestGame.Run("press UI_Options.BtnClicked_OptionsBack", "seconds 1");
		Assert.False(Paused);
		// Back resumes the run, so a second later the player has moved.
		Assert.NotEqual(at, player.position);

		TestGame.Run(Gear, "frames 1", "press UI_TopBar.BtnClicked_QuitAJJump", "frames 1");
		// One frame after the quit button the loading screen exists; three seconds later the menu
		// state is back and the loading screen is gone.
		Assert.NotNull(Object.FindObjectOfType<UI_Loading>());
		TestGame.Run("seconds 3");
		Assert.Equal(State.MENU, Core.StatManager.LocalStateManager);
		Assert.Null(Object.FindObjectOfType<UI_Loading>());
	}

	[Fact]
	public void AnAppPauseFreezesTheRunAndAnOpenPanelKeepsItPausedOnResume()
	{
		StartRun();
		TestGame.Run("pause", "frames 1");
		Assert.True(Paused);
		// Every state of every Animation in the scene; NotEmpty guards the All checks, which would
		// pass on an empty array.
		AnimationState[] states = Object.FindObjectsOfType<Animation>().SelectMany(a => a.Cast<AnimationState>()).ToArray();
		Assert.NotEmpty(states);
		Assert.All(states, s => Assert.Equal(0f, s.speed));

		TestGame.Run("resume", "frames 1");
		Assert.False(Paused);
		Assert.All(states, s => Assert.Equal(1f, s.speed));

		// With the options open, an app pause followed by a resume leaves the game paused.
		TestGame.Run(Gear, "frames 1", "pause", "resume", "frames 1");
		Assert.True(Paused);
	}

	[Fact]
	public void ClosingOrLoggingInFromTheLoginPopupUndoesItsPauseOnResumeButNotUnderTheOptions()
	{
		UnityEngine.Random.seed = 1;
		TestGame.Start();
		// Used twice: the login popup opens after a second, then an app pause and resume under it
		// leave the game paused.
		string[] resumeUnderLogin = { "seconds 1", "press UI_TopBar.BtnClicked_AJLogin", "frames 1", "pause", "resume", "frames 1" };
		TestGame.Run(resumeUnderLogin);
		Assert.True(Paused);
		TestGame.Run("press m_popupLogin/Btn_Close.OnClick", "frames 1");
		// Closing the popup undoes that pause.
		Assert.False(Paused);

		// With the pet already sent from this device, the login leaves the popup to the top bar.
		Core.StatManager.SetJoeyTransfered(true);
		TestGame.Run(resumeUnderLogin);
		// With the transfer flag set, logging in with these credentials closes the popup and
		// unpauses the game.
		TestGame.Run("type UI_TopBar.m_animalJamName wildfox", "type UI_TopBar.m_animalJamPassword jump123",
			"press UI_TopBar.BtnClicked_AJLoginServer", "seconds 1");
		Assert.False(TopBar.m_popupLogin.activeSelf || Paused);

		TestGame.Run(Play, "frames 1", CloseTutorial, "seconds 1");
		Vector3 at = Core.GameManager.ObjectManager.Player.transform.position;
		TestGame.Run("seconds 1");
		// The player moves, so no pause is left over into the run.
		Assert.NotEqual(at, Core.GameManager.ObjectManager.Player.transform.position);

		// The login popup opened over the options and closed again leaves the game paused, since
		// the options are still open.
		TestGame.Run(Gear, "frames 1", "press UI_TopBar.BtnClicked_AJLogin", "frames 1", "press m_popupLogin/Btn_Close.OnClick", "frames 1");
		Assert.True(Paused);
	}

	[Fact]
	public void ToastsShowOneAtATimeDropARepeatedKeyAndPlayClearsThem()
	{
		TestGame.Start();
		UI_Toast toast = Core.GameManager.ObjectManager.Toast;
		AudioController.ClearHistory();
		toast.AddToast(new UI_Toast.Toast { m_locKey = "first", m_spriteL = "icn_notify" });
		toast.AddToast(new UI_Toast.Toast { m_locKey = "second", m_spriteR = "icn_gem" }, true);
		// A third toast repeating the key "first" is dropped, so two are queued.
		toast.AddToast(new UI_Toast.Toast { m_locKey = "first" });
		Assert.Equal(2, toast.m_toasts.Count);

		TestGame.Run("seconds 1.5");
		// After 1.5 seconds, the first toast shows with only its left sprite near its resting
		// height, and only Menu Toast has played.
		Assert.Equal("first", toast.m_locKey.GetComponent<UILabel>().text);
		Assert.True(toast.m_spriteL.gameObject.activeSelf && !toast.m_spriteR.gameObject.activeSelf);
		Assert.InRange(toast.m_tween.transform.localPosition.y, 0f, 5f);
		Assert.True(Played("Menu Toast") && !Played("Menu Unlock"));

		// After 1.6 more seconds, the second toast, added with true, is showing and Menu Unlock
		// has played; 3.1 more seconds empty the queue and hide the tween.
		TestGame.Run("seconds 1.6");
		Assert.Equal("second", toast.m_locKey.GetComponent<UILabel>().text);
		Assert.True(Played("Menu Unlock"));
		TestGame.Run("seconds 3.1");
		Assert.False(toast.m_toasts.Any() || toast.m_tween.gameObject.activeSelf);

		Core.StatManager.SetTutorial(true);
		toast.AddToast(new UI_Toast.Toast { m_locKey = "third" });
		// Pressing Play clears a toast still in the queue.
		TestGame.Run(Play);
		Assert.Empty(toast.m_toasts);
	}

	[Fact]
	public void AnErrorPausesARunAndItsCloseButtonResumes()
	{
		StartRun();
		TestGame.Run("press UI_TopBar.BtnClicked_AJLogin", "frames 1");
		// StartRun turned the network off; the login press then shows the error popup with the
		// errorinternet message and pauses the run.
		Assert.Contains("m_locErrorTitle: error\n  UI Root/TopBar/m_popupError/m_locError: errorinternet", TestGame.Run("show"));
		Assert.True(Paused);

		TestGame.Run(CloseError, "frames 1");
		Assert.False(TopBar.m_popupError.activeSelf || Paused);
	}

	[Fact]
	public void TheFirstPlayShowsTheTutorialWhoseCloseStartsTheRunOnce()
	{
		TestGame.Start();
		TestGame.Run(Play, "frames 1");
		UI_Tutorial tutorial = TopBar.m_tutorial.GetComponent<UI_Tutorial>();
		Assert.True(TopBar.m_tutorial.activeSelf && Core.StatManager.LocalStateManager == State.MENU);

		// Two NextClick presses reach page 3 and one PrevClick goes back to page 2, with half a
		// second after each press.
		TestGame.Run("press UI_Tutorial.NextClick", "seconds 0.5", "press UI_Tutorial.NextClick", "seconds 0.5");
		Assert.True(tutorial.m_currentPage == 3 && tutorial.m_page3.activeSelf);
		TestGame.Run("press UI_Tutorial.PrevClick", "seconds 0.5");
		Assert.Equal(2, tutorial.m_currentPage);

		TestGame.Run(CloseTutorial, "seconds 1");
		Assert.False(TopBar.m_tutorial.activeSelf);
		Assert.Equal(State.GAMEPLAY, Core.StatManager.LocalStateManager);
		// Closing the tutorial starts the run, counts one play session and fills the HUD with one
		// friend entry per local leaderboard player.
		Assert.Equal(1, (int)Core.StatManager.GetPlaySessions());
		Assert.Equal(Core.StatManager.LocalLeaderboardPlayers.Count, Core.GameManager.ObjectManager.HUD.Friends.Count);

		// Restart keeps the save, so the tutorial is not shown again and the session count goes to
		// 2.
		TestGame.Restart();
		TestGame.Run(Play, "frames 1");
		Assert.False(TopBar.m_tutorial.activeSelf);
		Assert.Equal(2, (int)Core.StatManager.GetPlaySessions());
	}

	[Fact]
	public void ThePhotoIsSavedBehindTheFlashAndPlayIsIgnoredWhileItIsTaken()
	{
		TestGame.Start();
		AudioController.ClearHistory();
		TestGame.Run("press Btn_Screenshot.OnClick", "frames 1");
		Assert.True(GameObject.Find("m_screenshotFlash") != null);
		// Play pressed 0.4 seconds into the photo is ignored: no tutorial and no popup appear.
		TestGame.Run("seconds 0.4", Play, "frames 1");
		Assert.True(Played("Camera Flash"));
		Assert.False(TopBar.m_tutorial.activeSelf || TopBar.m_popupError.activeSelf);

		TestGame.Run("seconds 1");
		Assert.Null(GameObject.Find("m_screenshotFlash"));
		// A second later the flash is gone and the save folder's subfolder holds exactly one PNG,
		// announced by a Photo Saved popup that does not pause the menu.
		Assert.Single(Directory.GetFiles(Path.Combine(TestGame.SaveDir, "Animal Jam"), "*.png"));
		Assert.Contains("m_popupError/m_locErrorTitle: Photo Saved", TestGame.Run("show"));
		Assert.False(Paused);
		// Once that popup is closed, Play works again and shows the tutorial.
		TestGame.Run(CloseError, Play, "frames 1");
		Assert.True(TopBar.m_tutorial.activeSelf);
	}

	[Fact]
	public void EducationLoadsAnEmptySceneThroughTheLoadingScreen()
	{
		TestGame.Start();
		TestGame.Run("press UI_Menu.BtnClicked_Education", "frames 1");
		Assert.NotNull(Object.FindObjectOfType<UI_Loading>());
		TestGame.Run("seconds 3");
		Assert.Equal("Education", Application.loadedLevelName);
		// The Education scene loads with no UI Root, and the loading screen is gone.
		Assert.True(GameObject.Find("UI Root") == null && Object.FindObjectOfType<UI_Loading>() == null);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void PlayerPrefsObscuredTestReadsBackWhatItSaved()
	{
		// Only a save folder and a cleared engine are set up; the game itself is not started.
		TestGame.NewSaveFolder();
		TestGame.Clear();
		PlayerPrefsObscuredTest demo = new GameObject("demo").AddComponent<PlayerPrefsObscuredTest>();
		// gameData is private, so reflection reads the text the demo builds from what it read
		// back.
		FieldInfo gameData = typeof(PlayerPrefsObscuredTest).GetField("gameData", BindingFlags.NonPublic | BindingFlags.Instance);

		demo.SaveGame(false);
		demo.ReadSavedGame(false);
		Assert.Equal("Items: 2000\nMoney: 1987\nLife bar: 88.4\nLevel: 20\nPlayer name: focus :D", gameData.GetValue(demo));

		demo.SaveGame(true);
		// Clear and a new component come between the save and the read, so the second string comes
		// from what was stored with true and not from the first instance.
		TestGame.Clear();
		demo = new GameObject("demo").AddComponent<PlayerPrefsObscuredTest>();
		demo.ReadSavedGame(true);
		Assert.Equal("Items: 2805\nMoney: 2013\nLife bar: 25.9\nLevel: 26\nPlayer name: 2005", gameData.GetValue(demo));
	}

	[Fact]
	public void PopupsReplayTheirOpenTweenOnEveryShow()
	{
		TestGame.Start();
		Core.StatManager.ExternalAddGems(10);
		string[] popups = { "m_popupError", "m_popupLogin", "m_popupGemsTransfer", "m_popupJoeyUnlocked", "m_popupTalking" };
		// Two rounds, because the second round shows each popup again after it was closed, which
		// is where a tween that does not replay would show.
		for (int i = 0; i < 2; i++)
		{
			// With the network off the login press gives the error popup; with it on, the login
			// popup appears, followed by the gems transfer popup.
			TestGame.Run("network off", "frames 1", "press UI_TopBar.BtnClicked_AJLogin", "network on", "frames 1", "press UI_TopBar.BtnClicked_AJLogin", "press UI_TopBar.BtnClicked_TransferGems");
			TopBar.UnlockJoey();
			TestGame.Run("type UI_TopBar.m_animalJamName wildfox", "type UI_TopBar.m_animalJamPassword jump123", "press UI_TopBar.BtnClicked_AJLoginServer", "frames 1");
			foreach (string popup in popups)
			{
				UITweener tween = GameObject.Find(popup + "/Open").GetComponentInChildren<UITweener>();
				// Each popup's open tween is running and has barely started, below 0.1 of its way.
				Assert.True(tween.enabled && tween.tweenFactor < 0.1f, popup);
			}
			// Closing everything and logging out returns to the state the next round starts from.
			TestGame.Run("seconds 2", CloseError, "press m_popupGemsTransfer/Btn_Close.OnClick", "press m_popupJoeyUnlocked/Btn_Close.OnClick", "press UI_TopBar.BtnClicked_AJLogout");
		}
	}

	[Fact]
	public void TheMenuPartsPlayTheirTweensAndSendTheirMessages()
	{
		TestGame.Start();
		AudioController.ClearHistory();
		TestGame.Run("press m_buttonPlay.OnClick");
		// Single fails unless exactly one sound played, and that sound must be Menu Toast.
		Assert.Equal("Menu Toast", AudioController.History.Single().audioID);

		TestGame.Run("press Btn_Rankings.OnClick", "frames 1");
		UI_Btn_Rankings_Pat rankings = Object.FindObjectOfType<UI_Btn_Rankings_Pat>();
		Assert.True(!rankings.m_pScript.enabled && rankings.m_tweenBG.from.x == -600f);

		TestGame.Run("press Btn_DebugClose.OnClick", "seconds 2");
		// The ?? moves on to Btn_DebugClose only when m_debugButtons is missing, so both must be
		// gone for Null to pass.
		Assert.Null(GameObject.Find("m_debugButtons") ?? GameObject.Find("Btn_DebugClose"));
	}

	[Fact]
	public void TheWornMagnetBadgeBouncesWhenTapped()
	{
		TestGame.Start();
		// Spells out the category suffix that ShopTests' Press adds: gems are added and the magnet
		// is bought before the run.
		foreach (string button in new[] { "UI_Menu.Debug_AddGems", "Btn_Powerups.BtnClicked_Category", "Btn_Magnet.BtnClicked_Category", "100.BtnClicked_Purchase", "UI_Menu.BtnClicked_Back", "UI_Menu.BtnClicked_Back" })
		{
			TestGame.Run("press " + button, "frames 2");
		}
		TestGame.Run(Play, "frames 1", CloseTutorial, "seconds 2", "press m_equippedMagnet.OnClick", "frames 1");
		UITweener tween = TopBar.m_equippedMagnet.GetComponent<UIEquipped_Hit_Pat>().m_tween;
		// Tapping the badge in a run sets its tween's amount per delta to -5; 0.3 seconds later it
		// is 4.
		Assert.Equal(-5f, tween.amountPerDelta, 3);
		TestGame.Run("seconds 0.3");
		Assert.Equal(4f, tween.amountPerDelta, 3);
	}

	[Fact]
	public void TheResultsPartsPlayTheirTweensAndTheMenuButtonGoesToTheMenu()
	{
		StartRun();
		// With a tilt of 1, up to 60 steps of 10 frames wait for the player to die.
		TestGame.Run("tilt 1");
		for (int i = 0; i < 60 && Core.GameManager.ObjectManager.Player.Alive; i++)
		{
			TestGame.Run("frames 10");
		}
		TestGame.Run(Gear, "frames 10");
		// After death, the gear no longer opens the options.
		Assert.False(TopBar.m_options.activeSelf);
		TestGame.Run("press UI_Hud.BtnClicked_NoRevive");
		// Up to ten tries, a second apart, press the summary's finish until the leaderboard
		// appears.
		for (int i = 0; i < 10 && GameObject.Find("m_leaderboardGO") == null; i++)
		{
			TestGame.Run("seconds 1", "press UI_Summary.BtnClicked_SummaryFinish", "frames 1");
		}
		Assert.True(Object.FindObjectOfType<UI_Tweens_Play_Pat>().m_tween1.enabled);
		Assert.True(TopBar.m_TL_Menu.enabled && TopBar.m_TR_Menu.enabled && TopBar.m_TL_InGame.enabled);
		// The results parts' tweens are running, and the menu button sits at x -97.
		Assert.Equal(-97f, GameObject.Find("Btn_Menu").transform.localPosition.x);

		TestGame.Run("press Btn_Menu.OnClick", "seconds 3");
		Assert.Equal(State.MENU, Core.StatManager.LocalStateManager);
	}

	[Fact]
	public void HslColorConvertsAColourAndBack()
	{
		HSLColor red = new Color(1f, 0f, 0f, 1f);
		// Pure red converts to hue 0, saturation 1 and lightness 0.5.
		Assert.Equal(new[] { 0f, 1f, 0.5f }, new[] { red.h, red.s, red.l });
		foreach (Color c in new[] { new Color(0.2f, 0.4f, 0.6f, 0.5f), new Color(0.9f, 0.8f, 0.3f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f) })
		{
			Color back = new HSLColor(c).ToRGBA();
			for (int i = 0; i < 4; i++)
			{
				// Each colour survives the round trip to four decimal places on all four channels,
				// alpha included; the grey covers the zero saturation case.
				Assert.Equal(c[i], back[i], 4);
			}
		}
	}
}
