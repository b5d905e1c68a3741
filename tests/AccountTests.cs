using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The online account jobs, against the game server stand-in that the host starts.</summary>
public class AccountTests
{
	/// <summary>
	/// Each accessor reads through Core on every use, so after Restart they return the rebuilt
	/// objects, not ones held from before.
	/// </summary>
	static AnimalJamManager Ajm { get { return Core.AnimalJamManager; } }
	static StatManager Stats { get { return Core.StatManager; } }
	static Actor_Player Player { get { return Core.GameManager.ObjectManager.Player; } }
	static UI_TopBar TopBar { get { return Core.GameManager.ObjectManager.TopBar; } }
	static string Show() { return TestGame.Run("show"); }
	static void Restart() { TestGame.Run("quit"); TestGame.Restart(); TestGame.Run("frames 3"); }

	/// <summary>A new save folder and a new game server (empty boards).</summary>
	static void Fresh()
	{
		UnityEngine.Random.seed = 3;
		HostRuntime.StopServers();
		TestGame.Start();
	}

	/// <summary>Logs in through the options' popup; returns what shows before the options close.</summary>
	static string Login(string InName, string InPassword)
	{
		return TestGame.Run("press UI_TopBar.BtnClicked_Options", "press UI_TopBar.BtnClicked_AJLogin", "frames 1",
			"type UI_TopBar.m_animalJamName " + InName, "type UI_TopBar.m_animalJamPassword " + InPassword,
			"press UI_TopBar.BtnClicked_AJLoginServer", "frames 3", "show", "press UI_Options.BtnClicked_OptionsBack", "seconds 1");
	}

	/// <summary>A jump run steered up to InClimb, then tilted to fall (revived once if asked), to the summary's finish.</summary>
	static int Run(bool InRevive = false, int InClimb = 0)
	{
		TestGame.Run("press UI_Menu.BtnClicked_Play", "frames 2", "press UI_TopBar.BtnClicked_TutorialClose");
		LevelManager level = Core.GameManager.ObjectManager.LevelManager;
		// With InRevive the loop makes two passes, one life before the revive and one after;
		// otherwise r starts at 1 and there is a single pass.
		for (int r = InRevive ? 0 : 1; r < 2; r++)
		{
			for (int f = 0; f < 3600 && Player.Alive; f++)
			{
				// Towards the highest platform below (higher while rising).
				float y = Player.transform.position.y + (Player.Falling ? 0f : 1f), best = -99f, tilt = 1f;
				foreach (Platform p in level.Platforms)
				{
					Vector3 at = p.transform.position;
					if (level.HeightGainedInt < InClimb && p.gameObject.activeInHierarchy && at.y < y && at.y > best)
					{
						best = at.y;
						// The x offset is doubled and clamped: a platform 0.3 to the right gives
						// tilt 0.6, and one 0.5 or more to the right gives 1.
						tilt = Mathf.Clamp((at.x - Player.transform.position.x) * 2f, -1f, 1f);
					}
				}
				// Invariant formatting keeps the decimal point a dot, so 0.6 is sent as "0.6"
				// whatever the current culture.
				TestGame.Run(FormattableString.Invariant($"tilt {tilt}"), "frames 1");
			}
			// In the first pass of a revive run the death is answered with Revive; in the last
			// pass only the tilt is reset.
			TestGame.Run("seconds 1", r == 0 ? "press UI_Hud.BtnClicked_Revive" : "tilt 0", "frames 1");
		}
		TestGame.Run("press UI_Hud.BtnClicked_NoRevive", "seconds 8", "press UI_Summary.BtnClicked_SummaryFinish", "frames 3");
		return level.GetScore();
	}

	[Fact]
	public void LoginShowsTheNameAndOneToastSavesTheCredentialsAndSendsThePendingBest()
	{
		Fresh();
		int score = Run();
		Assert.Equal(Actor_Player.EScreenProgress.LOGIN, Player.ScreenProgress);
		TestGame.Run("press UI_TopBar.BtnClicked_LoginClose", "frames 3");
		Assert.Equal(score, (int)Stats.GetHighestScore());

		string shown = TestGame.Run("press UI_Results.BtnClicked_Options") + Login("wildfox", "jump123");
		Assert.Contains("m_loggedInName: wildfox", shown);
		Assert.Contains("toasts: *successlogin\n", shown);
		Assert.Equal(("wildfox", "jump123"), (Stats.GetAnimalJamLoginName(), Stats.GetAnimalJamLoginPassword()));
		// After the login the local highest score is back to 0, because the pending best went to
		// the server.
		Assert.Equal(0, (int)Stats.GetHighestScore());
		TestGame.Run("press UI_Results.BtnClicked_AJ", "frames 3");
		Assert.Equal(("wildfox", score), (Ajm.m_ajPlayers[0].m_name, Ajm.m_ajPlayers[0].m_score));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void LoginRefusesAWrongPasswordSendsNoEmptyNameAndNeedsTheNetwork()
	{
		TestGame.Start();
		Assert.Contains("m_locError: errorlogin", Login("wildfox", "wrong"));

		// With the error closed, an empty name is typed and login pressed: no request starts and
		// no busy popup shows.
		TestGame.Run("press UI_TopBar.BtnClicked_CloseError", "type UI_TopBar.m_animalJamName", "press UI_TopBar.BtnClicked_AJLoginServer");
		Assert.False(Ajm.LoggingIn);
		Assert.DoesNotContain("m_popupTalking", TestGame.Run("frames 1", "show"));

		TestGame.Run("network off", "frames 1", "press UI_TopBar.BtnClicked_AJLogin");
		Assert.Contains("m_locError: errorinternet", Show());
	}

	[Fact]
	public void WithSavedCredentialsTheNextStartLogsInOtherwiseItSendsBootup()
	{
		TestGame.Start();
		TestGame.Run("pause");
		Assert.False(Ajm.IsLoggedIn);
		// SpinUntil polls Sent for up to 2000 ms and gives false if bootup has not arrived by
		// then.
		Assert.True(System.Threading.SpinWait.SpinUntil(() => Sent("bootup"), 2000));

		Login("brightpaw", "paws456");
		Restart();
		Assert.True(Ajm.IsLoggedIn);
	}

	/// <summary>The analytics server got InEvent from this device (a line a field).</summary>
	static bool Sent(string InEvent)
	{
		var l = HostRuntime.RunningAnalyticsServer.Lines;
		// Each event sits in consecutive lines, with the device id three lines before the field
		// matched here, so i starts at 3. For the lines device, a, b, bootup the match is at i =
		// 3.
		for (int i = 3; i < l.Count; i++) if (l[i] == InEvent && l[i - 3] == SystemInfo.deviceUniqueIdentifier) return true;
		return false;
	}

	[Fact]
	public void LogoutClearsTheSavedCredentialsSoTheNextStartStaysLoggedOut()
	{
		TestGame.Start();
		Login("quietowl", "hoot321");
		TestGame.Run("press UI_TopBar.BtnClicked_AJLogout", "frames 1");
		Assert.Equal((false, ""), (Ajm.IsLoggedIn, Stats.GetAnimalJamLoginName()));
		Restart();
		Assert.False(Ajm.IsLoggedIn);
	}

	[Fact]
	public void TheBuddiesAndGlobalTabsShowTheServerRowsOfTheCurrentMode()
	{
		Fresh();
		Login("wildfox", "jump123");
		string score = SharedData.FormatNumber(Run());
		foreach (string tab in new string[] { "Buddies", "WeeklyTab", "AJ", "AllTimeTab" })
		{
			Assert.Contains("Friend: 0/m_labelScore: " + score, TestGame.Run("press UI_Results.BtnClicked_" + tab, "frames 3", "show"));
		}
		Assert.Equal("wildfox", Ajm.m_ajPlayers[0].m_name);
		// After ModeNext the AJ tab shows the next mode's rows, and none of them is a wildfox row,
		// since the run was in the mode before.
		Assert.DoesNotContain("m_labelName: wildfox", TestGame.Run("press UI_Results.BtnClicked_ModeNext", "press UI_Results.BtnClicked_AJ", "frames 3", "show"));
	}

	[Fact]
	public void LoggedOutTheOnlineTabsPromptAndAFailedRequestShowsItsError()
	{
		Fresh();
		TestGame.Run("press Btn_Leaderboards.BtnClicked_Category", "frames 2", "press UI_Results.BtnClicked_Buddies", "frames 1");
		Assert.Contains("m_notLoggedIn", Show());

		TestGame.Run("press UI_Results.BtnClicked_BackNotLoggedIn");
		Login("wildfox", "jump123");
		// The servers are stopped after the login, so the Buddies and AJ requests fail, each with
		// its own error text.
		HostRuntime.StopServers();
		Assert.Contains("m_locError: errorbuddies", TestGame.Run("press UI_Results.BtnClicked_Buddies", "frames 3", "show"));
		Assert.Contains("m_locError: Unable to access leaderboard", TestGame.Run("press UI_TopBar.BtnClicked_CloseError", "press UI_Results.BtnClicked_AJ", "frames 3", "show"));
	}

	[Fact]
	public void ALoggedInRunSendsItsScoreAndStatsAndALaterBoardShowsIt()
	{
		Fresh();
		Login("wildfox", "jump123");
		int score = Run(true);
		Assert.Equal(0, (int)Stats.GetHighestScore());

		TestGame.Run("press UI_Results.BtnClicked_Menu", "seconds 3", "press Btn_Leaderboards.BtnClicked_Category", "frames 2", "press UI_Results.BtnClicked_AJ", "frames 3");
		Assert.Equal(("wildfox", score, 1), (Ajm.m_ajPlayers[0].m_name, Ajm.m_ajPlayers[0].m_score, Ajm.m_ajPlayers[0].m_revives));
		Assert.Contains("Friend: 0/m_labelRevives: 1", Show());
	}

	[Fact]
	public void GemTransferSendsTheGemsTheServerTakesAndSaysHowManyMoreCanGo()
	{
		Fresh();
		Login("wildfox", "jump123");
		Assert.Contains("m_locError: errornogems", TestGame.Run("press UI_TopBar.BtnClicked_TransferGems", "show"));

		Stats.ExternalAddGems(6000);
		Assert.Contains("m_gemTransferAmount: 6,000", TestGame.Run("press UI_TopBar.BtnClicked_CloseError", "press UI_TopBar.BtnClicked_TransferGems", "show"));
		// Of the 6,000 gems the server takes 5000 and answers that 0 more can go, which leaves
		// 1000. The doubled backslash in the pattern matches a backslash and an n shown as text.
		Assert.Contains("Transferred 5000 Gems.\\n0 more Gems", TestGame.Run("press UI_TopBar.BtnClicked_TransferGemsYes", "frames 3", "show"));
		Assert.Equal(1000, (int)Stats.GetGems());
	}

	[Fact]
	public void PastTheUnlockHeightTheJoeyUnlocksAndGoesOncePerAccountAndDeviceOrForGems()
	{
		Fresh();
		Login("wildfox", "jump123");
		Run(true, Stats.JoeyHeightRequired);
		Assert.True(TopBar.m_popupJoeyUnlocked.activeSelf && Stats.GetJoeyUnlocked());
		TestGame.Run("press UI_TopBar.BtnClicked_TransferJoey", "frames 3");
		Assert.True(TopBar.m_popupJoeyTransferred.activeSelf && Stats.GetJoeyTransferedUser());

		// After a restart the same account is refused with the account popup, and another account
		// on this device is told to wait.
		Restart();
		Assert.Contains("m_popupJoeyTransferredAccount", TestGame.Run("press UI_TopBar.BtnClicked_TransferJoey", "frames 3", "show"));
		TestGame.Run("press UI_TopBar.BtnClicked_AJLogout");
		Login("brightpaw", "paws456");
		Assert.Matches("m_locError: You must wait [0-9]+ [a-z]+ until another Joey", TestGame.Run("press UI_TopBar.BtnClicked_TransferJoey", "frames 3", "show"));

		// With the server clock two days ahead the same press shows the device popup instead of
		// the wait error, and sending another Joey then asks for 5000 gems.
		HostRuntime.RunningGameServer.ClockOffset = TimeSpan.FromDays(2);
		Assert.Contains("m_popupJoeyTransferredDevice", TestGame.Run("press UI_TopBar.BtnClicked_CloseError", "press UI_TopBar.BtnClicked_TransferJoey", "frames 3", "show"));
		Assert.Contains("m_locError: You need 5000 Gems", TestGame.Run("press UI_TopBar.BtnClicked_SendAnotherJoeyYes", "frames 3", "show"));
		int gems = Stats.GetGems();
		Stats.ExternalAddGems(Stats.JoeyCost);
		TestGame.Run("press UI_TopBar.BtnClicked_CloseError", "press UI_TopBar.BtnClicked_SendAnotherJoeyYes", "frames 3");
		Assert.True(TopBar.m_popupJoeyTransferred.activeSelf);
		Assert.Equal((gems, 0), ((int)Stats.GetGems(), EngineLoop.ExceptionCount));
	}

	[Fact]
	public void ABusyRequestShowsItsTextAndTimesOutWithoutAnAnswer()
	{
		TestGame.Start();
		// Port 0 lets the OS pick a free port. Nothing is ever read from or written to this
		// listener, so the login request gets no answer.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		// The old GAME_SERVER value is kept so that the finally block restores it even when an
		// assertion fails.
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		try
		{
			Assert.Contains("m_locTalking: talkinglogin", Login("wildfox", "jump123"));
			Assert.True(Ajm.LoggingIn);
			string shown = TestGame.Run("seconds " + (Ajm.TimeOut + 1), "show");
			Assert.Contains("m_locError: errortimeout", shown);
			Assert.DoesNotContain("m_popupTalking", shown);
			Assert.False(Ajm.LoggingIn);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_SERVER", server);
			silent.Stop();
		}
	}

	[Fact]
	public void ALostConnectionToastsOnceAndDropsTheLoginAndTheCachedRows()
	{
		Fresh();
		Login("wildfox", "jump123");
		Run();
		TestGame.Run("press UI_Results.BtnClicked_AJ", "frames 3");
		Assert.NotEmpty(Ajm.m_ajPlayers);

		Assert.Contains("toasts: *connectionlost\n", TestGame.Run("network off", "frames 3", "show"));
		Assert.Empty(Ajm.m_ajPlayers);
		Assert.False(Ajm.IsLoggedIn);
	}
}
