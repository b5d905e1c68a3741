/*
 * Manages a player's session with a remote account service through MobileConnect.instance: logging
 * in and out, submitting scores, fetching leaderboard and buddy lists, transferring gems, and
 * checking or granting the Joey unlock. Each request method returns silently unless it is online,
 * in the right login state and not already busy with the same request. It then sets a busy flag,
 * most also set the top bar's talking state, and it passes a success and a fail callback. Every
 * success callback sends a missing or false "s" entry to its fail callback; otherwise it parses
 * the returned Dictionary<string,object>, updates StatManager and the UI, and clears the flag.
 * Heartbeat tracks connectivity, drops the session when the connection is lost, and makes one
 * automatic login attempt from saved credentials. A successful login then chains an unlock-status
 * query and, when a stored highest score exists, a score submission.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;


public class AnimalJamManager
{
	/// <summary>
	/// String keys under which SetHighScores sends per-run metadata, and which buddiesReturn and
	/// leaderBoardReturn look up in each entry's "ajHsMd" dictionary, so both sides must agree on
	/// the values. The parsers read back only the first nine keys; the gems, timer and pickup keys
	/// are sent but not read here.
	/// </summary>
	private string 													ANIMALJAM_REVIVES = "1";
	private string													ANIMALJAM_FANS = "2";
	private string													ANIMALJAM_SPRINGS = "3";
	private string													ANIMALJAM_TRAMPOLINES = "4";
	private string													ANIMALJAM_CANNONS = "5";
	private string													ANIMALJAM_ROCKETS = "6";
	private string													ANIMALJAM_JETPACKS = "7";
	private string													ANIMALJAM_SHIELDS = "8";
	private string													ANIMALJAM_MAGNETS = "9";
	private string													ANIMALJAM_GAMEMODE_GEMS = "10";
	private string													ANIMALJAM_GAMEMODE_TIMER = "11";
	private string													ANIMALJAM_JETPACKPICKUPS = "12";
	private string													ANIMALJAM_SHIELDPICKUPS = "13";
	private string													ANIMALJAM_MAGNETPICKUPS = "14";

	private float													m_timeOutTime = 20f;
	
	#region Classes
	/// <summary>
	/// One leaderboard row built by leaderBoardReturn. m_rank is the row's 1-based position in the
	/// server's list, not a value the server sends.
	/// </summary>
	[System.Serializable]
	public class AJPlayer
	{
		public string													m_name;
		public int														m_score;
		public int														m_rank;		
		public int														m_revives;
		public int														m_fans;
		public int														m_springs;
		public int														m_trampolines;
		public int														m_cannons;
		public int														m_rockets;
		public int														m_jetpacks;
		public int														m_shields;
		public int														m_magnets;
		public int														m_jetpackPickups;
		public int														m_shieldPickups;
		public int														m_magnetPickups;
	}
	
	/// <summary>
	/// One buddy row built by buddiesReturn, with the same fields and the same position-based rank
	/// as AJPlayer.
	/// </summary>
	[System.Serializable]
	public class AJBuddy
	{
		public string													m_name;
		public int														m_score;
		public int														m_rank;	
		public int														m_revives;
		public int														m_fans;
		public int														m_springs;
		public int														m_trampolines;
		public int														m_cannons;
		public int														m_rockets;
		public int														m_jetpacks;
		public int														m_shields;
		public int														m_magnets;
		public int														m_jetpackPickups;
		public int														m_shieldPickups;
		public int														m_magnetPickups;
	}
	#endregion
	
	private long													m_loginID;
	
	/// <summary>
	/// Credentials for Heartbeat's automatic login. They are loaded from StatManager at
	/// construction and replaced by each Login call. They are written back to StatManager only
	/// after a successful login, and Logout empties and saves them.
	/// </summary>
	private string													m_loginName;
	
	private string													m_loginPassword;
	
	/// <summary>
	/// Remembered from GrantJoey so that grantJoeyCallBack knows whether to charge JoeyCost gems
	/// when the transfer succeeds.
	/// </summary>
	private bool													m_multipleJoeys = false;
	
	private bool													m_grantingJoey = false;
	
	private bool													m_checkingJoeyStatus = false;
	
	private bool													m_gettingBuddies = false;
	
	private bool													m_grantingGems = false;
	
	private bool													m_settingScores = false;
	
	private bool													m_gettingLeaderboards = false;
	
	private bool													m_loggingIn = false;
	
	/// <summary>
	/// Set only by loginReturn, and cleared by loginFail, Logout, and CheckLoggedIn when the
	/// connection drops. Every request method except Login requires it to be true.
	/// </summary>
	private bool													m_isLoggedIn = false;
	
	/// <summary>
	/// Starts false and is changed only by CheckInternet, so until the first Heartbeat every
	/// request method, Login included, does nothing.
	/// </summary>
	private bool													m_internetConnected = false;
	
	/// <summary>
	/// Public result lists. Each is replaced as a whole when a new list arrives, and both are
	/// emptied by CheckLoggedIn when the session drops.
	/// </summary>
	public List<AJPlayer>											m_ajPlayers = new List<AJPlayer>();
	
	public List<AJBuddy>											m_ajBuddies = new List<AJBuddy>();
	
	/// <summary>
	/// Separate from m_checkingJoeyStatus. This query and CheckJoeyStatus use the same
	/// MobileConnect call with different callbacks, and each has its own busy flag, so neither
	/// blocks the other.
	/// </summary>
	private bool													m_gettingJoeyUnlockStatus = false;
	
	/// <summary>
	/// Counts successful logins since construction or the last Logout; only the first of them shows
	/// the success toast.
	/// </summary>
	private int														m_loginCount;
	
	/// <summary>
	/// Cleared after the one automatic login attempt, or after the analytics bootup when no
	/// credentials are saved, so the automatic path runs at most once per instance.
	/// </summary>
	private bool													m_autoLogin = true;
	
	#region Properties
	/// <summary>
	/// GrantingJoey through LoggingIn, plus GettingJoeyUnlockStatus, expose busy flags. Each flag
	/// is set when its request is sent and cleared by that request's success or fail callback.
	/// Reset also clears all of them except the unlock-status flag.
	/// </summary>
	public bool GrantingJoey
	{
		get
		{
			return m_grantingJoey;
		}
	}
	public bool CheckingJoeyStatus
	{
		get
		{
			return m_checkingJoeyStatus;
		}
	}
	public bool GettingBuddies
	{
		get
		{
			return m_gettingBuddies;
		}
	}
	public bool GrantingGems
	{
		get
		{
			return m_grantingGems;
		}
	}
	public bool SettingScores
	{
		get
		{
			return m_settingScores;
		}
	}
	public bool GettingLeaderboards
	{
		get
		{
			return m_gettingLeaderboards;
		}
	}
	public bool LoggingIn
	{
		get
		{
			return m_loggingIn;
		}
	}
	public bool IsLoggedIn
	{
		get
		{
			return m_isLoggedIn;
		}
	}
	public bool InternetConnected
	{
		get
		{
			return m_internetConnected;
		}
	}
	public bool GettingJoeyUnlockStatus
	{
		get
		{
			return m_gettingJoeyUnlockStatus;
		}
	}
	public float TimeOut
	{
		get
		{
			return m_timeOutTime;
		}
	}
	#endregion
	
	#region Initializers
	public AnimalJamManager()
	{
		Initialize();
	}
	
	/// <summary>
	/// Only reads the saved credentials. Heartbeat later checks their lengths to choose between an
	/// automatic login and a plain analytics bootup.
	/// </summary>
	private void Initialize()
	{
		m_loginName = Core.StatManager.GetAnimalJamLoginName();
		m_loginPassword = Core.StatManager.GetAnimalJamLoginPassword();
	}
	
	/// <summary>
	/// CheckInternet runs before CheckLoggedIn, so the session is dropped on the same call that
	/// notices the connection loss.
	/// </summary>
	public void Heartbeat()
	{
		CheckInternet();
		CheckLoggedIn();
		
		if(m_autoLogin)
		{
			// Wait until the scene objects and the menu state exist. Login touches the top bar,
			// and the flag stays set until then, so the attempt is only delayed, not lost. Saved
			// credentials also wait for the network, since Login does nothing without it.
			if(Core.GameManager.ObjectManager != null)
			{
				if(Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.MENU)
				{
					// Without saved credentials no login is tried. BootupAnalytics is sent here
					// instead, because on the login path it is sent by loginReturn or loginFail.
					if(m_loginName.Length > 0 && m_loginPassword.Length > 0)
					{
						if(m_internetConnected == false)
						{
							return;
						}
						Login(m_loginName,m_loginPassword);
					}
					else
					{
						BootupAnalytics();
					}
					// Reached only after Login was called or analytics were sent. Login's own
					// guards may still have made the call do nothing, for example when a login was
					// already in flight.
					m_autoLogin = false;
				}
			}
		}
	}
	#endregion
	
	#region Common
	/// <summary>
	/// Formats a number of seconds as its largest non-zero unit only, followed by a trailing space
	/// that callers rely on when appending text. Example: "3725" is 1 h 2 min 5 s, so h = 1 and the
	/// result is "1 hour "; the minute and second branches are skipped because h is not zero.
	/// "90061" gives "1 day ". "0" or a negative count gives an empty string, because every
	/// component is then zero or negative.
	/// </summary>
	String GetTime(string InSeconds)
	{
		string time = string.Empty;
		TimeSpan t = TimeSpan.FromSeconds(Convert.ToInt32(InSeconds));
		
		float seconds = t.Seconds;
		float minutes = t.Minutes;
		float hours = t.Hours;
		float days = t.Days;
		
		int d = Mathf.RoundToInt(days);
		if(d > 0)
		{
			if(d == 1)
			time += d.ToString() + " day ";
			else
			time += d.ToString() + " days ";
		}
		
		int h = Mathf.RoundToInt(hours);
		if(h > 0 && d == 0)
		{
			if(h == 1)
			time += h.ToString() + " hour ";
			else
			time += h.ToString() + " hours ";
		}
		
		int m = Mathf.RoundToInt(minutes);
		if(m > 0 && h == 0 && d == 0)
		{
			if(m == 1)
			time += m.ToString() + " minute ";
			else
			time += m.ToString() + " minutes ";
		}
		
		int s = Mathf.RoundToInt(seconds);
		if(s > 0 && m == 0 && h == 0 && d == 0)
		{
			if(s == 1)
			time += s.ToString() + " second ";
			else
			time += s.ToString() + " seconds ";
		}
		
		return time;
	}
	
	/// <summary>
	/// Clears the per-request busy flags so that new requests can be sent. m_isLoggedIn,
	/// m_gettingJoeyUnlockStatus and the cached lists are left as they are; Logout clears
	/// m_isLoggedIn itself after calling this.
	/// </summary>
	public void Reset()
	{
		Debug.Log("Reset");
		//Indicators
		m_gettingBuddies = false;
		m_gettingLeaderboards = false;
		m_grantingGems = false;
		m_grantingJoey = false;
		m_settingScores = false;
		m_checkingJoeyStatus = false;
		m_loggingIn = false;
	}
	
	/// <summary>
	/// Sends the "bootup" event, preceded by a genuine or notgenuine event when Unity can check the
	/// build. Only a genuine result sets Core.Instance.Genuine, and nothing here sets it back.
	/// Heartbeat calls this at most once when no credentials are saved; otherwise it runs after
	/// every login success or failure.
	/// </summary>
	void BootupAnalytics()
	{
		if(Application.genuineCheckAvailable)
		{
			if(Application.genuine)
			{
				Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.APP,"genuine");
				Core.Instance.Genuine = true;
			}
			else
			{
				Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.APP,"notgenuine");
			}
		}
		
		Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.APP,"bootup");
	}
	
	/// <summary>
	/// Drops the session when the connection is lost: both cached lists are emptied and
	/// m_isLoggedIn is cleared. Nothing here logs in again on reconnect. That takes a Login call,
	/// or Heartbeat's automatic login if it has not run yet.
	/// </summary>
	void CheckLoggedIn()
	{
		if(m_isLoggedIn == true && m_internetConnected == false)
		{
			if(m_ajPlayers.Count > 0)
			{
				m_ajPlayers.Clear();
			}
			if(m_ajBuddies.Count > 0)
			{
				m_ajBuddies.Clear();
			}
			
			m_isLoggedIn = false;
		}
	}
	
	/// <summary>
	/// Acts only on a change of reachability: going offline adds a "connectionlost" toast, and
	/// coming online just sets the flag. Because the flag starts false, the first online reading
	/// shows no toast, and neither does starting offline.
	/// </summary>
	void CheckInternet()
	{
		bool connection = !(Application.internetReachability == NetworkReachability.NotReachable)? true : false;
		if(m_internetConnected != connection)
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				UI_Toast.Toast toast = new UI_Toast.Toast();
				toast.m_locKey = "connectionlost";
				Core.GameManager.ObjectManager.Toast.AddToast(toast);
			}
			
			m_internetConnected = connection;
		}
	}
	#endregion
	
	#region Loggin
	/// <summary>
	/// Sends a login only when online, not logged in, not already logging in, and given a non-empty
	/// user name; otherwise it silently does nothing. The credentials are stored before the request
	/// so that loginReturn can save them. The reply goes to loginReturn or loginFail, and both
	/// clear m_loggingIn.
	/// </summary>
	public void Login(string InUserName, string InPassword)
	{
		if(m_internetConnected == true)
		{
			if(m_isLoggedIn == false)
			{
				if(m_loggingIn == false)
				{
					if(InUserName.Length > 0)
					{
						if(Core.GameManager.ObjectManager.TopBar != null)
						{
							Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.LOGGINGIN;
						}
						
						m_loginName = InUserName;
						
						m_loginPassword = InPassword;
						
						MobileConnect.instance.AnimalJamLogin(
							m_loginName,
							m_loginPassword, 
							loginReturn,
							loginFail);
						
						m_loggingIn = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Tells MobileConnect to log out and clears the busy flags and the login state. It then
	/// empties and saves the stored credentials, blanks the top bar login fields, and sets both
	/// player identifiers to -1. Resetting m_loginCount makes the next successful login show the
	/// toast again. Unlike CheckLoggedIn, it leaves the cached lists untouched.
	/// </summary>
	public void Logout()
	{
		Debug.Log("Logout");
		MobileConnect.instance.AnimalJamLogout();
		Reset();
		m_isLoggedIn = false;
		
		m_loginName = string.Empty;
		m_loginPassword = string.Empty;
		
		Core.StatManager.SaveAnimalJamLogin(m_loginName,m_loginPassword);
		Core.GameManager.ObjectManager.TopBar.m_animalJamName.text = m_loginName;
		Core.GameManager.ObjectManager.TopBar.m_animalJamPassword.text = m_loginName;
		Core.GameManager.ObjectManager.TopBar.m_animalJamName.label.text = m_loginName;
		Core.GameManager.ObjectManager.TopBar.m_animalJamPassword.label.text = m_loginPassword;
		FENSANORMonoSingleton<AnalyticsControl>.instance.SetPlayerIdentifier(-1);
		FENSANORMonoSingleton<MetricsControl>.instance.SetPlayerIdentifier(-1);
		m_loginCount = 0;
	}
	#endregion
	
	#region Buddies
	/// <summary>
	/// Picks one of four list queries from two inputs: WEEKLY or any other InTime selects the
	/// period code, and SURVIVOR or any other menu mode selects the mode code. Example: WEEKLY in
	/// survivor mode sends "gmSu" with "ldeW", and a non-weekly time in any other mode sends "gmJu"
	/// with "ldeF". buddiesReturn then replaces m_ajBuddies with the result.
	/// </summary>
	public void GetBuddies(UI_Results.ETime InTime)
	{
		Debug.Log("GetBuddies");
		if(m_internetConnected == true)
		{
			if(m_gettingBuddies == false)
			{
				if(m_isLoggedIn == true)
				{
					Debug.Log("GetBuddies2");
					m_gettingBuddies = true;
					Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.BUDDIES;
					UI_Menu.EModeType mode = Core.GameManager.ObjectManager.Menu.ModeIdx;
					if(InTime == UI_Results.ETime.WEEKLY)
					{
						if(mode == UI_Menu.EModeType.SURVIVOR)
						{
							MobileConnect.instance.GetBuddies(
								"gmSu",
								"ldeW",
								buddiesReturn,
								getBuddyFail);
						}
						else
						{
							MobileConnect.instance.GetBuddies(
								"gmJu",
								"ldeW",
								buddiesReturn,
								getBuddyFail);
						}
					}
					else
					{
						if(mode == UI_Menu.EModeType.SURVIVOR)
						{
							MobileConnect.instance.GetBuddies(
								"gmSu",
								"ldeF",
								buddiesReturn,
								getBuddyFail);
						}
						else
						{
							MobileConnect.instance.GetBuddies(
								"gmJu",
								"ldeF",
								buddiesReturn,
								getBuddyFail);
						}
					}
				}
			}
		}
	}
	#endregion
	
	#region Joey
	/// <summary>
	/// Queries the Joey unlock status with visible feedback. joeyStatusCallBack shows a message
	/// when the account or device flag is already set, or calls GrantJoey(false) when the device
	/// flag is false. It is refused while a grant is in flight.
	/// </summary>
	public void CheckJoeyStatus()
	{
		Debug.Log("CheckJoeyStatus");
		if(m_internetConnected == true)
		{
			if(m_isLoggedIn == true)
			{
				if(m_grantingJoey == false)
				{
					if(m_checkingJoeyStatus == false)
					{
						Debug.Log("CheckJoeyStatus2");
						m_checkingJoeyStatus = true;
						Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.CHECKINGJOEY;
						MobileConnect.instance.GetJoeyUnlockedStatus(
							joeyStatusCallBack, 
							joeyStatusFailBack);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Requests the Joey grant. InMultipleJoeys is kept in m_multipleJoeys so that a successful
	/// grant also deducts StatManager.JoeyCost gems in grantJoeyCallBack. A call made while a grant
	/// is pending is ignored, and that includes the automatic GrantJoey(false) from
	/// joeyStatusCallBack.
	/// </summary>
	public void GrantJoey(bool InMultipleJoeys)
	{
		Debug.Log("GrantJoey");
		if(m_internetConnected == true)
		{
			if(m_grantingJoey == false)
			{
				if(m_isLoggedIn == true)
				{
					Debug.Log("GrantJoey2");
					m_grantingJoey = true;
					Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.GRANTINGJOEY;
					m_multipleJoeys = InMultipleJoeys;
					MobileConnect.instance.GrantJoey(
						grantJoeyCallBack, 
						grantJoeyFailBack);
				}
			}
		}
	}
	#endregion
	
	#region Gems
	/// <summary>
	/// Sends the local gem total, cast to int, as the amount offered. The reply's "tdG" entry says
	/// how many were taken, and grantGemsCallBack deducts only that many locally.
	/// </summary>
	public void GiveGems()
	{
		Debug.Log("GiveGems");
		if(m_internetConnected == true)
		{
			if(m_grantingGems == false)
			{
				if(m_isLoggedIn == true)
				{
					Debug.Log("GiveGems2");
					m_grantingGems = true;
					Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.GEMS;
					MobileConnect.instance.GrantGems((int)Core.StatManager.GetGems(),
						grantGemsCallBack, 
						grantGemsFailBack);
				}
			}
		}
	}
	#endregion
	
	#region Scores
	/// <summary>
	/// Packs the run statistics into a metadata dictionary keyed by the constants at the top, with
	/// the time rounded to a whole number (12.6 becomes 13). It submits the score under the current
	/// menu mode: SURVIVOR sends "gmSu" and any other mode sends "gmJu". loginReturn passes plain
	/// ints and a float here, which convert implicitly to the obscured types.
	/// </summary>
	public void SetHighScores(	ObscuredInt InScore, 
								ObscuredInt InRevives, ObscuredInt InFans,
								ObscuredInt InSprings, ObscuredInt InTrampolines,
								ObscuredInt InCannons, ObscuredInt InRockets,
								ObscuredInt InJetpacks, ObscuredInt InShields,
								ObscuredInt InMagnets, ObscuredInt InJetpackPickups,
								ObscuredInt InShieldPickups, ObscuredInt InMagnetPickups,
								ObscuredInt InGems, ObscuredFloat InTime)
	{
		Debug.Log("SetHighScores");
		if(m_internetConnected == true)
		{
			if(m_settingScores == false)
			{
				if(m_isLoggedIn == true)
				{
					Debug.Log("SetHighScores2");
					m_settingScores = true;
					Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.SCORE;
					Dictionary<string,int> meta = new Dictionary<string, int>();
					meta[ANIMALJAM_REVIVES] = InRevives;
					meta[ANIMALJAM_FANS] = InFans;
					meta[ANIMALJAM_SPRINGS] = InSprings;
					meta[ANIMALJAM_TRAMPOLINES] = InTrampolines;
					meta[ANIMALJAM_CANNONS] = InCannons;
					meta[ANIMALJAM_ROCKETS] = InRockets;
					meta[ANIMALJAM_JETPACKS] = InJetpacks;
					meta[ANIMALJAM_SHIELDS] = InShields;
					meta[ANIMALJAM_MAGNETS] = InMagnets;
					meta[ANIMALJAM_JETPACKPICKUPS] = InJetpackPickups;
					meta[ANIMALJAM_SHIELDPICKUPS] = InShieldPickups;
					meta[ANIMALJAM_MAGNETPICKUPS] = InMagnetPickups;
					meta[ANIMALJAM_GAMEMODE_GEMS] = InGems;
					meta[ANIMALJAM_GAMEMODE_TIMER] = Mathf.RoundToInt(InTime);
					
					UI_Menu.EModeType mode = Core.GameManager.ObjectManager.Menu.ModeIdx;
					if(mode == UI_Menu.EModeType.SURVIVOR)
					{
						MobileConnect.instance.SetHighScore(InScore,meta,
							"gmSu",
							highScoreReturn,
							highScoreFail);
					}
					else
					{
						MobileConnect.instance.SetHighScore(InScore,meta,
							"gmJu",
							highScoreReturn,
							highScoreFail);
					}
				}
			}
		}
	}
	#endregion
	
	#region Leaderboard
	/// <summary>
	/// Uses the same four-way choice of mode and period codes as GetBuddies. leaderBoardReturn then
	/// replaces m_ajPlayers with the result.
	/// </summary>
	public void GetLeaderboard(UI_Results.ETime InTime)
	{
		Debug.Log("GetLeaderboard");
		if(m_internetConnected == true)
		{
			if(m_gettingLeaderboards == false)
			{
				if(m_isLoggedIn == true)
				{
					Debug.Log("GetLeaderboard2");
					m_gettingLeaderboards = true;
					Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.LEADERBOARD;
					UI_Menu.EModeType mode = Core.GameManager.ObjectManager.Menu.ModeIdx;
					
					if(InTime == UI_Results.ETime.WEEKLY)
					{
						if(mode == UI_Menu.EModeType.SURVIVOR)
						{
							MobileConnect.instance.GetLeaderboard(
								"gmSu",
								"ldeW",
								leaderBoardReturn,
								leaderboardFail);
						}
						else
						{
							MobileConnect.instance.GetLeaderboard(
								"gmJu",
								"ldeW",
								leaderBoardReturn,
								leaderboardFail);
						}
					}
					else
					{
						if(mode == UI_Menu.EModeType.SURVIVOR)
						{
							MobileConnect.instance.GetLeaderboard(
								"gmSu",
								"ldeF",
								leaderBoardReturn,
								leaderboardFail);
						}
						else
						{
							MobileConnect.instance.GetLeaderboard(
								"gmJu",
								"ldeF",
								leaderBoardReturn,
								leaderboardFail);
						}
					}
					
					Debug.Log(mode + " " + InTime);
				}
			}
		}
	}
	#endregion
	
	#region Joey Unlock
	/// <summary>
	/// A quiet status query started by loginReturn. Unlike CheckJoeyStatus, it sets no talking
	/// state and shows nothing; its success callback only records flags in StatManager.
	/// </summary>
	public void GetJoeyUnlockStatus()
	{
		Debug.Log("GetJoeyUnlockedStatus");
		if(m_internetConnected == true)
		{
			if(m_isLoggedIn == true)
			{
				if(m_gettingJoeyUnlockStatus == false)
				{
					Debug.Log("GetJoeyUnlockedStatus2");
					m_gettingJoeyUnlockStatus = true;
					MobileConnect.instance.GetJoeyUnlockedStatus(
						SetJoeyUnlockStatusSuccess,
						SetJoeyUnlockStatusFail);
				}
			}
		}
	}
	
	/// <summary>
	/// Each flag that is present and true is stored, and the account flag also submits the
	/// achievement. A flag that is absent or false leaves StatManager unchanged, so this method
	/// never sets a flag back to false. A missing or false "s" goes to the fail callback, which
	/// only clears the busy flag.
	/// </summary>
	public void SetJoeyUnlockStatusSuccess(object dataObj = null, string binary = "")
	{
		Debug.Log("SetJoeyUnlockStatusSuccess");
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
		
		if(data.ContainsKey("s") == false
			|| (bool)data["s"] == false)
		{
			SetJoeyUnlockStatusFail(data);
			return;
		}
		
		bool transferedDevice = data.ContainsKey("ajJU") && (bool)data["ajJU"];
		
		bool transferedUser = data.ContainsKey("ajUJU") && (bool)data["ajUJU"];
		
		if(transferedDevice == true)
		{
			Core.StatManager.SetJoeyTransfered(true);
		}
		if(transferedUser == true)
		{
			Core.StatManager.SetJoeyTransferedUser(true);
			Core.GCManager.SubmitAchievement(100f, "AJ_JumpingJoey");
		}
		
		m_gettingJoeyUnlockStatus = false;
	}
	
	public void SetJoeyUnlockStatusFail(object dataObj = null, string binary = "")
	{
		Debug.Log("SetJoeyUnlockStatusFail");
		m_gettingJoeyUnlockStatus = false;
	}
	#endregion
	
	#region Joey Check
	/// <summary>
	/// Decides what to show by checking the flags in order. If the account flag is true, it stores
	/// it and reports an earlier transfer to this account. Otherwise, if the device flag is true,
	/// it stores it and, when "tlS" is present, shows a wait message (tlS &gt; 0) or the
	/// already-on-device message (tlS &lt;= 0). A false device flag starts GrantJoey(false), and an
	/// absent device flag shows a server error. If the device flag is true but "tlS" is absent,
	/// only the flag is stored and nothing is shown.
	/// </summary>
	public void joeyStatusCallBack(object  dataObj = null, string binary = "")
	{
		Debug.Log("joeyStatusCallBack");
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
		
		if(data.ContainsKey("s") == false
			|| (bool)data["s"] == false)
		{
			joeyStatusFailBack(data);
			return;
		}

		bool userStatus = data.ContainsKey("ajUJU") &&(bool)data["ajUJU"];
		if(userStatus == true)
		{
			Core.StatManager.SetJoeyTransferedUser(true);
			Core.GameManager.ObjectManager.TopBar.ShowJoeyTransferredAlreadyAccount();
			Debug.Log("joeyStatusCallBack: ShowJoeyTransferredAlreadyAccount");
			Core.GCManager.SubmitAchievement(100f, "AJ_JumpingJoey");
		}
		else
		{
			if(data.ContainsKey("ajJU"))
			{
				bool deviceStatus = ((bool)data["ajJU"]);
				if(deviceStatus == true)
				{
					Core.StatManager.SetJoeyTransfered(true);
					if(data.ContainsKey("tlS"))
					{
						// Example: a tlS of 7200 gives "You must wait 2 hours until another Joey
						// can be transferred from this device". The space before "until" comes
						// from GetTime's trailing space.
						int tlS = System.Convert.ToInt32(data["tlS"]);
						if(tlS > 0)
						{
							string timeLeft = data["tlS"].ToString();
							
							string joeyTransferReset =string.Empty;
							joeyTransferReset += "You must wait ";
							joeyTransferReset += GetTime(timeLeft);
							joeyTransferReset += "until another Joey can be transferred from this device";
							
							Core.GameManager.ObjectManager.TopBar.Error(joeyTransferReset,"Please Wait");
							Debug.Log("joeyStatusCallBack: ANIMALJAM_TIME_LEFT_SECONDS");
						}
						else
						{
							Core.GameManager.ObjectManager.TopBar.ShowJoeyTransferredAlreadyDevice();
							Debug.Log("joeyStatusCallBack: ShowJoeyTransferredAlreadyDevice");
						}
					}
				}
				else
				{
					Debug.Log("joeyStatusCallBack: GrantJoey");
					// Called before m_checkingJoeyStatus is cleared below. GrantJoey does not look
					// at that flag, so the grant is still sent.
					GrantJoey(false);
				}
			}
			else
			{
				Debug.Log("joeyStatusCallBack: Error");
				Core.GameManager.ObjectManager.TopBar.Error("AnimalJam.com server error (Joey)","error");
			}
		}
		
		m_checkingJoeyStatus = false;
	}
	
	/// <summary>
	/// Also reached from joeyStatusCallBack when "s" is missing or false. That call passes the
	/// reply data, which this method does not read.
	/// </summary>
	public void joeyStatusFailBack(object  dataObj = null, string binary = "")
	{
		Debug.Log("joeyStatusFailBack");
		m_checkingJoeyStatus = false;
		Core.GameManager.ObjectManager.TopBar.Error("Unable to connect to AnimalJam.com servers (Joey Fail)","error");
	}
	#endregion
	
	#region Joey Transfer
	/// <summary>
	/// Success needs "s" true and "ajJU" true. The device and account flags are then both stored,
	/// the transfer is shown, and the achievement is submitted. JoeyCost gems are deducted only
	/// when the grant was requested with InMultipleJoeys true. A false or absent "ajJU" shows a
	/// transfer-failed message. A missing or false "s" passes the same data to grantJoeyFailBack,
	/// so its "tlS" entry can still be shown.
	/// </summary>
	public void grantJoeyCallBack(object  dataObj = null, string binary = "")
	{
		Debug.Log("grantJoeyCallBack");
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
		
		if(data.ContainsKey("s") == false
			|| (bool)data["s"] == false)
		{
			grantJoeyFailBack(data);
			return;
		}

		if(data.ContainsKey("ajJU"))
		{
			if((bool)data["ajJU"])
			{
				Core.StatManager.SetJoeyTransfered(true);
				Core.StatManager.SetJoeyTransferedUser(true);
				Core.GameManager.ObjectManager.TopBar.ShowJoeyTransferred();
				Core.GCManager.SubmitAchievement(100f, "AJ_JumpingJoey");
				if(m_multipleJoeys == true)
				{
					Core.StatManager.ExternalAddGems(-(int)Core.StatManager.JoeyCost);
				}
			}
			else
			{
				Core.GameManager.ObjectManager.TopBar.Error("Joey transfer failed. \n Try again...","Transfer Failed");
			}
		}
		else
		{
			Core.GameManager.ObjectManager.TopBar.Error("Joey transfer failed. \n Try again...","Transfer Failed");
		}
		
		m_grantingJoey = false;
	}
	
	/// <summary>
	/// With a "tlS" entry the message reads like "Next Joey transfer available in 5 minutes " for
	/// 300 seconds; without one, a generic server error is shown. The busy flag is cleared before
	/// any message is shown.
	/// </summary>
	public void grantJoeyFailBack(object  dataObj = null, string binary = "")
	{
		Debug.Log("grantJoeyFailBack");
		m_grantingJoey = false;
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
		if(data.ContainsKey("tlS"))
		{
			string joeyTransferReset = "Next Joey transfer available in ";
			
			string timeLeft = data["tlS"].ToString();
			
			joeyTransferReset += GetTime(timeLeft);
			
			Core.GameManager.ObjectManager.TopBar.Error(joeyTransferReset,"error");
		}
		else
		{
			Core.GameManager.ObjectManager.TopBar.Error("AnimalJam.com Server Error (Joey Fail)","error");
		}
	}
	#endregion
	
	#region Login
	/// <summary>
	/// A missing or false "s" is handed to loginFail. On success the order of steps matters:
	/// m_isLoggedIn must be set before GetJoeyUnlockStatus and SetHighScores, because both return
	/// without doing anything unless logged in.
	/// </summary>
	private void loginReturn(object dataObj = null, string binary = "")
	{
		Debug.Log("loginReturn");
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
			
		if(data.ContainsKey("s") == false
			|| (bool)data["s"] == false)
		{
			loginFail(data);
			return;
		}

		m_loggingIn = false;
		// Example: the first login after construction makes this 1 and shows the toast. A second
		// login after a connection drop makes it 2 and shows none. Logout sets it back to 0.
		++m_loginCount;
		Debug.Log("Login count: " + m_loginCount);

		m_isLoggedIn = true;
		if(m_loginCount == 1)
		{
			UI_Toast.Toast toast = new UI_Toast.Toast();
			toast.m_locKey = "successlogin";
			toast.m_spriteL = "icn_notify";
			toast.m_spriteR = "icn_AJ_emblem";
			Core.GameManager.ObjectManager.Toast.AddToast(toast);
		}
						
		// The identifier is MobileConnect.instance.userId converted to long; loginFail and Logout
		// set it to -1 instead.
		FENSANORMonoSingleton<AnalyticsControl>.instance.SetPlayerIdentifier(Convert.ToInt64(MobileConnect.instance.userId));
		FENSANORMonoSingleton<MetricsControl>.instance.SetPlayerIdentifier(Convert.ToInt64(MobileConnect.instance.userId));
		BootupAnalytics();
		
		Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS, "loginsuccess");
		// Credentials are saved only here, so within this class a failed login never replaces the
		// saved ones.
		Core.StatManager.SaveAnimalJamLogin(m_loginName,m_loginPassword);
		
		GetJoeyUnlockStatus();
		
		// Reads the transfer flags as they are stored at this point; the login panel is closed
		// only when neither flag is set.
		if(Core.GameManager.ObjectManager.TopBar != null
		    && Core.StatManager.GetJoeyTransfered() == false
		    && Core.StatManager.GetJoeyTransferedUser() == false)
		{
			Core.GameManager.ObjectManager.TopBar.BtnClicked_LoginClose();
			Debug.Log("BtnClicked_LoginClose");
		}
		
		#region Submit High Score
		// Only a positive stored highest score is submitted. If SetHighScores is already busy, it
		// skips the call silently. On success, highScoreReturn calls
		// StatManager.ResetHighestScore; on failure, nothing is reset here.
		int highestScore = Core.StatManager.GetHighestScore();
		bool submitScore = false;
		if(highestScore > 0)
		{
			submitScore = true;
		}
		if(submitScore == true)
		{
			//Meta data
			int highestRevives = Core.StatManager.GetHighestRevives();
			int highestFans = Core.StatManager.GetHighestFans();
			int highestSprings = Core.StatManager.GetHighestSprings();
			int highestTrampolines = Core.StatManager.GetHighestTrampolines();
			int highestCannons = Core.StatManager.GetHighestCannons();
			int highestRockets = Core.StatManager.GetHighestRockets();
			int highestJetpacks = Core.StatManager.GetHighestJetpacks();
			int highestShields = Core.StatManager.GetHighestShields();
			int highestMagnets = Core.StatManager.GetHighestMagnets();
			int gems = Core.StatManager.GetGameModeGems();
			float time = Core.StatManager.GetGameModeTime();
			int highestJetpacksPickup = Core.StatManager.GetHighestJetpacksPickup();
			int highestShieldsPickup = Core.StatManager.GetHighestShieldsPickup();
			int highestMagnetsPickup = Core.StatManager.GetHighestMagnetsPickup();
			
			SetHighScores(highestScore,
				highestRevives,highestFans,highestSprings,
				highestTrampolines,highestCannons,highestRockets,
				highestJetpacks,highestShields,highestMagnets,
				highestJetpacksPickup,highestShieldsPickup,highestMagnetsPickup,
				gems,time);
			Debug.Log("Submitted score: " + highestScore);
		}
		#endregion
		
		Core.GCManager.SubmitAchievement(100f, "AJ_PlayWild");
	}
	
	/// <summary>
	/// Also reached from loginReturn when "s" is missing or false. During gameplay it moves the
	/// player's screen progress to LEADERBOARD. The error message and the panel close depend on the
	/// top bar, which is checked for null first.
	/// </summary>
	private void loginFail(object dataObj = null, string binary = "")
	{
		Debug.Log("loginFail");
		if(Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY)
		{
			Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
		}
		m_isLoggedIn = false;
		m_loggingIn = false;
		
		if(Core.GameManager.ObjectManager.TopBar != null)
		{
			Debug.Log("errorlogin");
			Core.GameManager.ObjectManager.TopBar.Error("errorlogin","error");
			Core.GameManager.ObjectManager.TopBar.BtnClicked_LoginClose();
		}
		
		FENSANORMonoSingleton<AnalyticsControl>.instance.SetPlayerIdentifier(-1);
		FENSANORMonoSingleton<MetricsControl>.instance.SetPlayerIdentifier(-1);
		BootupAnalytics();
		Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS,"loginfailure");
	}
	#endregion
	
	#region Buddies
	/// <summary>
	/// The busy flag is cleared before any parsing. The list is replaced only when "ajBl" holds a
	/// list; otherwise the previous m_ajBuddies stays. Each entry is read for "ajBn" and "ajHs",
	/// and an entry without "ajHsMd" logs an error and keeps 0 for all metadata.
	/// </summary>
	private void buddiesReturn(object dataObj = null, string binary = "")
	{
		Debug.Log("buddiesReturn");
		m_gettingBuddies = false;
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
			
		if(data.ContainsKey("s") == false
			|| (bool)data["s"] == false)
		{
			getBuddyFail(data);
			return;
		}
		
		if(data.ContainsKey("ajBl"))
		{
			List<object> fList = data["ajBl"] as List<object>;
			if(fList != null)
			{
				m_ajBuddies.Clear();
				foreach(Dictionary<string,object> friend in fList)
				{
					AJBuddy buddy = new AJBuddy();
					if(buddy != null)
					{
						buddy.m_name = (string)friend["ajBn"];
						buddy.m_score = int.Parse(friend["ajHs"].ToString());
						
						// The count is taken before Add, so ranks run 1, 2, 3 in the order the
						// server sent them.
						buddy.m_rank = m_ajBuddies.Count + 1;
						
						if(friend.ContainsKey("ajHsMd"))
						{
							Dictionary<string,object> scoreMeta = friend["ajHsMd"] as Dictionary<string,object>;
							if(scoreMeta.ContainsKey(ANIMALJAM_REVIVES))
							{
								buddy.m_revives = int.Parse(scoreMeta[ANIMALJAM_REVIVES].ToString());
							}
							
							if(scoreMeta.ContainsKey(ANIMALJAM_FANS))
							{
								buddy.m_fans = int.Parse(scoreMeta[ANIMALJAM_FANS].ToString());
							}
							
							if(scoreMeta.ContainsKey(ANIMALJAM_SPRINGS))
							{
								buddy.m_springs = int.Parse(scoreMeta[ANIMALJAM_SPRINGS].ToString());
							}
							
							if(scoreMeta.ContainsKey(ANIMALJAM_TRAMPOLINES))
							{
								buddy.m_trampolines = int.Parse(scoreMeta[ANIMALJAM_TRAMPOLINES].ToString());
							}
							
							if(scoreMeta.ContainsKey(ANIMALJAM_CANNONS))
							{
								buddy.m_cannons = int.Parse(scoreMeta[ANIMALJAM_CANNONS].ToString());
							}
							
							if(scoreMeta.ContainsKey(ANIMALJAM_ROCKETS))
							{
								buddy.m_rockets = int.Parse(scoreMeta[ANIMALJAM_ROCKETS].ToString());
							}
							
							if(scoreMeta.ContainsKey(ANIMALJAM_JETPACKS))
							{
								buddy.m_jetpacks = int.Parse(scoreMeta[ANIMALJAM_JETPACKS].ToString());
							}
							
							if(scoreMeta.ContainsKey(ANIMALJAM_SHIELDS))
							{
								buddy.m_shields = int.Parse(scoreMeta[ANIMALJAM_SHIELDS].ToString());
							}
							
							if(scoreMeta.ContainsKey(ANIMALJAM_MAGNETS))
							{
								buddy.m_magnets = int.Parse(scoreMeta[ANIMALJAM_MAGNETS].ToString());
							}
						}
						else
						{
							Debug.LogError(buddy.m_name + " meta not available");
						}
						
						m_ajBuddies.Add(buddy);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Also reached from buddiesReturn on a missing or false "s"; m_ajBuddies is left as it was.
	/// </summary>
	private void getBuddyFail(object dataObj = null, string binary = "")
	{
		Debug.Log("getBuddyFail");
		m_gettingBuddies = false;
		Core.GameManager.ObjectManager.TopBar.Error("errorbuddies","error");
	}
	#endregion
	
	#region Gems Transfer
	/// <summary>
	/// Treats the reply as failed unless "s" is true and "tdG", "trG" and "tlS" are all present. On
	/// success, only the "tdG" amount is taken from the local gems. Example: tdG 40, trG 0 and tlS
	/// 3600 deduct 40 gems and report 40 transferred, 0 remaining and "1 hour until transfer
	/// reset". Because nothing remains, the achievement is also submitted.
	/// </summary>
	public void grantGemsCallBack(object  dataObj = null, string binary = "")
	{
		Debug.Log("grantGemsCallBack");
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
			
		if(data.ContainsKey("s") == false
			|| (bool)data["s"] == false
			|| data.ContainsKey("tdG") == false
			|| data.ContainsKey("trG") == false
			|| data.ContainsKey("tlS") == false)
		{
			grantGemsFailBack(data);
			return;
		}

		string gemTransferTime =string.Empty;
		string timeLeft = data["tlS"].ToString();
		gemTransferTime += GetTime(timeLeft);
		
		int gemsRemain = System.Convert.ToInt32(data["trG"].ToString());
		int gemsTransfered = System.Convert.ToInt32(data["tdG"].ToString());
		
		Core.StatManager.ExternalAddGems(-gemsTransfered);
		Core.GameManager.ObjectManager.TopBar.Success("successgems");
		Core.GameManager.ObjectManager.TopBar.Error("Transferred [2d87e3]" + gemsTransfered.ToString() + "[-] Gems.\n[ffea00]" + gemsRemain.ToString() + "[-] more Gems can be transferred. \n" + gemTransferTime + "until transfer reset.","Success");
		if(gemsRemain == 0)
		{
			Core.GCManager.SubmitAchievement(100f, "AJ_ChaChing");
		}
		
		m_grantingGems = false;
	}
	
	/// <summary>
	/// gemsTransfered starts at -1, so a reply without "tdG" falls through to the generic error.
	/// Only a reply with "tdG" equal to 0 and a "tlS" entry shows the wait time. That case also
	/// submits the same achievement as a fully used transfer in grantGemsCallBack.
	/// </summary>
	public void grantGemsFailBack(object  dataObj = null, string binary = "")
	{
		Debug.Log("grantGemsFailBack");
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
		
		int gemsTransfered = -1;
		if(data.ContainsKey("tdG"))
		{
			gemsTransfered = System.Convert.ToInt32(data["tdG"].ToString());
		}
		string timeLeft = string.Empty;
		if(data.ContainsKey("tlS"))
		{
			timeLeft = data["tlS"].ToString();
		}
		
		if(gemsTransfered == 0 && data.ContainsKey("tlS"))
		{
			string gemTransferTime = "Next Gem transfer available in ";
			gemTransferTime += GetTime(timeLeft);
		
			Core.GameManager.ObjectManager.TopBar.Error(gemTransferTime,"Please Wait");
			Core.GCManager.SubmitAchievement(100f, "AJ_ChaChing");
		}
		else
		{
			Core.GameManager.ObjectManager.TopBar.Error("Unable to access Gem information.","error");
		}
		
		m_grantingGems = false;
	}
	#endregion
	
	#region High Scores
	/// <summary>
	/// The busy flag is cleared first. A confirmed submission calls StatManager.ResetHighestScore,
	/// while a missing or false "s" goes to highScoreFail, which leaves the stored score alone.
	/// </summary>
	private void highScoreReturn(object dataObj = null, string binary = "")
	{
		Debug.Log("highScoreReturn");
		m_settingScores = false;
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
			
		if(data.ContainsKey("s") == false
			|| (bool)data["s"] == false)
		{
			highScoreFail(data);
			return;
		}
				
		Core.StatManager.ResetHighestScore();
	}
	
	private void highScoreFail(object dataObj = null, string binary = "")
	{
		Debug.Log("highScoreFail");
		m_settingScores = false;
		Core.GameManager.ObjectManager.TopBar.Error("Unable to submit new score","Failed");
	}
	#endregion
	
	#region Leaderboard
	/// <summary>
	/// Rebuilds m_ajPlayers when "ajLb" is present; otherwise the previous list stays and only the
	/// busy flag is cleared. A missing "ajUsr" gives an empty name, and a missing or null "ajHs"
	/// gives a score of 0. A missing "ajHsMd" leaves all metadata at 0. Rank is the 1-based
	/// position in the received order.
	/// </summary>
	private void leaderBoardReturn(object dataObj = null, string binary = "")
	{
		Debug.Log("leaderBoardReturn");
		Dictionary<string,object> data = dataObj as Dictionary<string,object>;
			
		if(data.ContainsKey("s") == false
			|| (bool)data["s"] == false)
		{
			leaderboardFail(data);
			return;
		}
		
		if(data.ContainsKey("ajLb"))
		{
			m_ajPlayers.Clear();
			List<object> ajPlayers = data["ajLb"] as List<object>;
			foreach(object score in ajPlayers)
			{
				Dictionary<string,object> scoreDict = score as Dictionary<string,object>;
				
				AJPlayer ajPlayer = new AJPlayer();
				
				if(ajPlayer != null)
				{
					#region Set Properties
					string ajUsr = string.Empty;
					
					if(scoreDict.ContainsKey("ajUsr"))
					{
						ajUsr = (string)scoreDict["ajUsr"];
					}	
					
					ajPlayer.m_name = ajUsr;
					
					int ajHs = 0;
					
					if (scoreDict.ContainsKey("ajHs"))
					{
						object score_value = scoreDict["ajHs"];
						if (score_value != null) 
						{
							ajHs = int.Parse(score_value.ToString());
						}
					}
					
					ajPlayer.m_score = ajHs;
					
					ajPlayer.m_rank = m_ajPlayers.Count + 1;
					
					if(scoreDict.ContainsKey("ajHsMd"))
					{
						Dictionary<string,object> scoreMeta = scoreDict["ajHsMd"] as Dictionary<string,object>;
						if(scoreMeta.ContainsKey(ANIMALJAM_REVIVES))
						{
							ajPlayer.m_revives = int.Parse(scoreMeta[ANIMALJAM_REVIVES].ToString());
						}
						
						if(scoreMeta.ContainsKey(ANIMALJAM_FANS))
						{
							ajPlayer.m_fans = int.Parse(scoreMeta[ANIMALJAM_FANS].ToString());
						}
						
						if(scoreMeta.ContainsKey(ANIMALJAM_SPRINGS))
						{
							ajPlayer.m_springs = int.Parse(scoreMeta[ANIMALJAM_SPRINGS].ToString());
						}
						
						if(scoreMeta.ContainsKey(ANIMALJAM_TRAMPOLINES))
						{
							ajPlayer.m_trampolines = int.Parse(scoreMeta[ANIMALJAM_TRAMPOLINES].ToString());
						}
						
						if(scoreMeta.ContainsKey(ANIMALJAM_CANNONS))
						{
							ajPlayer.m_cannons = int.Parse(scoreMeta[ANIMALJAM_CANNONS].ToString());
						}
						
						if(scoreMeta.ContainsKey(ANIMALJAM_ROCKETS))
						{
							ajPlayer.m_rockets = int.Parse(scoreMeta[ANIMALJAM_ROCKETS].ToString());
						}
						
						if(scoreMeta.ContainsKey(ANIMALJAM_JETPACKS))
						{
							ajPlayer.m_jetpacks = int.Parse(scoreMeta[ANIMALJAM_JETPACKS].ToString());
						}
						
						if(scoreMeta.ContainsKey(ANIMALJAM_SHIELDS))
						{
							ajPlayer.m_shields = int.Parse(scoreMeta[ANIMALJAM_SHIELDS].ToString());
						}
						
						if(scoreMeta.ContainsKey(ANIMALJAM_MAGNETS))
						{
							ajPlayer.m_magnets = int.Parse(scoreMeta[ANIMALJAM_MAGNETS].ToString());
						}
					}
					#endregion
					
					m_ajPlayers.Add(ajPlayer);
				}
				
				if(data.ContainsKey("s") == false
					|| (bool)data["s"] == false)
				{
					leaderboardFail(data);
					return;
				}
			}
		}
		
		// Reached after the whole list is parsed, or directly when "ajLb" is absent.
		m_gettingLeaderboards = false;
	}
	
	/// <summary>
	/// Also reached from leaderBoardReturn on a missing or false "s"; m_ajPlayers is left as it
	/// was.
	/// </summary>
	private void leaderboardFail(object dataObj = null, string binary = "")
	{
		m_gettingLeaderboards = false;
		Debug.Log("leaderboardFail");
		Core.GameManager.ObjectManager.TopBar.Error("Unable to access leaderboard information","error");
	}
	#endregion
}
