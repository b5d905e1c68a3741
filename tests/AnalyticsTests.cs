using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
	/// <summary>
	/// "uri|param|player" of each event the analytics server got from this save folder's device,
	/// once InExpected is among them and no more lines come in (at most 5 s).
	/// </summary>
	private static List<string> Received(string InExpected)
	{
		string device = SystemInfo.deviceUniqueIdentifier;
		DateTime end = DateTime.UtcNow.AddSeconds(5);
		// -1 never equals a line count, so the first poll never returns early. A later poll
		// returns only when the expected event is there and no line arrived in the last 50 ms, or
		// when the 5 s are up.
		int count = -1;
		while (true)
		{
			List<string> lines = HostRuntime.RunningAnalyticsServer.Lines;
			List<string> events = new List<string>();
			// The bound i + 4 keeps every read inside the list. The line right after the device id
			// is skipped, and the next three are uri, param and player.
			for (int i = 0; i + 4 < lines.Count; i++)
			{
				if (lines[i] == device)
				{
					events.Add(lines[i + 2] + "|" + lines[i + 3] + "|" + lines[i + 4]);
				}
			}
			// On the timeout the partial list is returned, and the test's own assertions then
			// fail.
			if ((events.Contains(InExpected) && lines.Count == count) || DateTime.UtcNow > end)
			{
				return events;
			}
			count = lines.Count;
			Thread.Sleep(50);
		}
	}

	private static int Count(List<string> InEvents, string InEvent)
	{
		return InEvents.FindAll(delegate(string e) { return e == InEvent; }).Count;
	}

	private static void Login()
	{
		TestGame.Run("press UI_TopBar.BtnClicked_AJLogin", "type UI_TopBar.m_animalJamName wildfox",
			"type UI_TopBar.m_animalJamPassword jump123", "press UI_TopBar.BtnClicked_AJLoginServer", "seconds 1");
	}

	/// <summary>
	/// A run that ends by a fall (tilted off the platforms) up to the summary, without a revive.
	/// </summary>
	private static void Fall()
	{
		UnityEngine.Random.seed = 3;
		TestGame.Start();
		TestGame.Run("press UI_Menu.BtnClicked_Play", "press UI_TopBar.BtnClicked_TutorialClose", "seconds 1",
			"tilt 1", "seconds 4", "press UI_Hud.BtnClicked_NoRevive", "seconds 2");
	}

	/// <summary>
	/// The sessions the game server got from this save folder's device.
	/// </summary>
	private static List<string> Sessions()
	{
		string device = SystemInfo.deviceUniqueIdentifier;
		return HostRuntime.RunningGameServer.Metrics.FindAll(delegate(string s) { return s.Contains(device); });
	}

	[Fact]
	public void GameEventsReachTheAnalyticsServerWhenTheAppPauses()
	{
		TestGame.Start();
		TestGame.Run("press UI_TopBar.BtnClicked_Options", "press UI_Options.BtnClicked_OptionsBack", "seconds 1",
			"press UI_Menu.BtnClicked_Play", "press UI_TopBar.BtnClicked_TutorialClose", "frames 2", "pause");

		// Pausing sends the queued events; Received waits until the playsession event has arrived.
		List<string> events = Received("app|playsession|0");
		Assert.Contains("app|bootup|0", events);
		Assert.Contains("settings|open|0", events);
		Assert.Contains("app|playsession|0", events);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void OfflineEventsAreCachedAndSentOnceWhenTheNetworkIsBackAlsoAfterARestart()
	{
		TestGame.Start();
		string cache = SaveLoadManager.BasePath + "Analytics";
		// While offline, the settings event is written to the cache file on pause instead of going
		// to the server.
		TestGame.Run("network off", "frames 2", "press UI_TopBar.BtnClicked_Options", "pause", "resume");
		Assert.Contains("settings", File.ReadAllText(cache));

		// Back online, the next pause sends the cached event exactly once and deletes the file.
		TestGame.Run("press UI_Options.BtnClicked_OptionsBack", "network on", "frames 2", "pause", "resume");
		List<string> events = Received("settings|open|0");
		Assert.Equal(1, Count(events, "settings|open|0"));
		Assert.False(File.Exists(cache));

		// An event cached offline just before quitting is sent after the restart, and the event
		// sent earlier is not sent again.
		TestGame.Run("network off", "frames 2", "press UI_TopBar.BtnClicked_AJLogin", "quit");
		TestGame.Restart();
		TestGame.Run("pause");
		events = Received("settings|login|0");
		Assert.Equal(1, Count(events, "settings|login|0"));
		Assert.Equal(1, Count(events, "settings|open|0"));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void LoginAndLogoutSetThePlayerIdThatTheEventsCarry()
	{
		TestGame.Start();
		Login();
		Assert.True(Core.AnimalJamManager.IsLoggedIn);
		Assert.Equal(1001, MetricsControl.instance.PlayerIdentifier);

		TestGame.Run("press UI_TopBar.BtnClicked_AJLogout", "press UI_TopBar.BtnClicked_Options", "pause");
		Assert.Equal(-1, MetricsControl.instance.PlayerIdentifier);
		List<string> events = Received("settings|open|-1");
		Assert.Contains("settings|loginsuccess|1001", events);
		Assert.Contains("settings|open|-1", events);
	}

	[Fact]
	public void TheSessionOfAFinishedRunReachesTheGameServer()
	{
		Fall();
		TestGame.Run("press UI_Summary.BtnClicked_SummaryFinish", "frames 2", "press UI_TopBar.BtnClicked_LoginClose", "seconds 2");

		Assert.Equal(0, MetricsControl.instance.UnsentSessions);
		List<string> sessions = Sessions();
		Assert.Single(sessions);
		int height = Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
		int gems = Core.GameManager.ObjectManager.LevelManager.GemsGained;
		Assert.True(height > 0);
		// The session holds height plus gems as the run's total and ends with height, gems and 0.
		// For height 120 and 5 gems that is |0|125| and |120|5|0"}.
		Assert.Contains("|0|" + (height + gems) + "|", sessions[0]);
		Assert.EndsWith("|" + height + "|" + gems + "|0\"}", sessions[0]);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void ASessionRecordedOfflineIsKeptAndSentOnceAtTheNextStart()
	{
		Fall();
		TestGame.Run("network off", "frames 2", "press UI_Summary.BtnClicked_SummaryFinish", "seconds 2");
		Assert.Equal(1, MetricsControl.instance.UnsentSessions);
		TestGame.Run("quit");
		Assert.Empty(Sessions());

		TestGame.Restart();
		// After two restarts the session has been sent, and only once, so the second start does
		// not resend it.
		TestGame.Restart();
		Assert.Equal(0, MetricsControl.instance.UnsentSessions);
		Assert.Single(Sessions());
	}

	[Fact]
	public void TheGameCircleButtonOpensTheOverlayAndAchievementsAreRecorded()
	{
		// Progress is cleared before the start, so an achievement from an earlier test does not
		// count here.
		AGSAchievementsClient.ClearProgress();
		TestGame.Start();
		Assert.True(Core.GameManager.ObjectManager.Menu.m_gameCircle.activeSelf);
		int shown = AGSClient.OverlayShownCount;
		TestGame.Run("press UI_Menu.BtnClicked_GameCircle");
		Assert.Equal(shown + 1, AGSClient.OverlayShownCount);

		Login();
		Assert.Equal(100f, AGSAchievementsClient.GetProgress("AJ_PlayWild"));
	}

	[Fact]
	public void WhileTheServiceIsNotReadyTheButtonHidesAndProgressIsDropped()
	{
		AGSAchievementsClient.ClearProgress();
		TestGame.Start();
		// With the service shut down after the start, the button hides within two frames, pressing
		// it opens nothing, and login progress is not kept.
		AGSClient.Shutdown();
		int shown = AGSClient.OverlayShownCount;
		TestGame.Run("frames 2", "press UI_Menu.BtnClicked_GameCircle");
		Assert.False(Core.GameManager.ObjectManager.Menu.m_gameCircle.activeSelf);
		Assert.Equal(shown, AGSClient.OverlayShownCount);

		Login();
		Assert.True(Core.AnimalJamManager.IsLoggedIn);
		Assert.Equal(0f, AGSAchievementsClient.GetProgress("AJ_PlayWild"));
	}
}
