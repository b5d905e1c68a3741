/*
 * Drives the top bar and its popups, and steers the Joey unlock, login and transfer flow.
 * Heartbeat runs each update and does most of the work. It refreshes the gem, height and power-up
 * labels, shows the in-game HUD once gameplay starts, and moves Actor_Player.ScreenProgress
 * forward while AnimalJamManager requests are idle. It also shows a busy popup and runs a timeout
 * countdown while any request is in flight. Other code can set m_talkingState, and the next
 * Heartbeat reads it and resets it. The button handlers open or close popups and set
 * ScreenProgress, which the next Heartbeat then acts on.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Heartbeat subtracts Time.deltaTime from the timeout on each call, so the countdown follows real
/// time only if Heartbeat runs once per frame.
/// </summary>
public class UI_TopBar : UI
{
  public UILabel m_labelGems;
  public UILabel m_labelHeight;
  public UILabel m_labelGems2;
  public UILabel m_magnetTimer;
  public UILabel m_shieldTimer;

  /// <summary>
  /// Latches the mode-start banner so it is filled in and shown only on the first gameplay
  /// Heartbeat; nothing in this class sets it back to false.
  /// </summary>
  private bool m_shownGameModeStart = false;
  public GameObject m_modeStart;
  public UISprite m_modeStartSprite;
  public UILocalize m_locModeStartName;
  /// <summary>
  /// Both icon lists are indexed by the integer value of UI_Menu.EModeType, so each needs an entry
  /// for every mode that can be selected, or Heartbeat throws when it indexes them.
  /// </summary>
  public List<string> m_modeIcons_heightReplace = new List<string>();
  public List<string> m_modeIcons_gemReplace = new List<string>();
  /// <summary>
  /// One-shot latch for EndGameMode, the counterpart of m_shownGameModeStart.
  /// </summary>
  private bool m_shownGameModeEnd = false;
  public GameObject m_modeEnd;
  public UILocalize m_locModeFinished;

  public UILabel m_gemTransferAmount;
  public UILabel m_gemTransferingAmount;

  public GameObject m_tutorial;
  public GameObject m_equippedMagnet;
  public GameObject m_equippedShield;

  public GameObject m_options;

  // POP-UP
  public GameObject m_popupLogin;
  public GameObject m_popupError;
  public GameObject m_popupTalking;
  public GameObject m_popupGemsNotEnough;
  public GameObject m_popupGemsTransfer;
  public GameObject m_popupGemsTranfering;
  public GameObject m_popupJoeyUnlocked;
  public GameObject m_popupJoeyTransferred;
  public GameObject m_popupJoeyTransferredAccount;
  public GameObject m_popupJoeyTransferredDevice;
  public GameObject m_popupJoeyRequirement;
  public GameObject m_popupNewsletter;

  public GameObject m_inGameHUD_TL;
  public GameObject m_inGameHUD_TR;

  public GameObject m_magFX;
  public GameObject m_shieldFX;

  public UILocalize m_locError;
  public UILocalize m_locErrorTitle;
  public UILocalize m_locTalking;
  public UIInput m_animalJamName;
  public UIInput m_animalJamPassword;
  public UILabel m_loggedInName;

  public TweenPosition m_menuBar;
  public TweenPosition m_optionsBtn;

  /// <summary>
  /// True while a busy period is being timed; it makes Heartbeat load m_timeOutTimer only once per
  /// busy period instead of every frame.
  /// </summary>
  private bool m_timeOutSet = false;
  private bool m_playedBars = false;

  /// <summary>
  /// Set from outside this class; while true it counts as a pending request, so it shows the busy
  /// popup and starts the timeout like any AnimalJamManager request.
  /// </summary>
  private bool m_loadingVideo = false;
  public bool LoadingVideo
  {
    get { return m_loadingVideo; }
    set { m_loadingVideo = value; }
  }

  /// <summary>
  /// Seconds left before TimedOut fires; loaded from AnimalJamManager.TimeOut when a busy period
  /// starts.
  /// </summary>
  private float m_timeOutTimer = 0.0f;

  public TweenPosition m_TR_Menu;
  public TweenPosition m_TL_Menu;

  public TweenPosition m_TR_InGame;
  public TweenPosition m_TL_InGame;

  public UISprite m_modeIconL;
  public UISprite m_modeIconR;

  private bool m_loading;

  //////////////////////////////////////////////////////////////////////////
  public enum ETalking
  {
    NONE,
    LOGGINGIN,
    BUDDIES,
    LEADERBOARD,
    SCORE,
    GEMS,
    PHOTO,
    CHECKINGJOEY,
    LOADINGVIDEO,
    GRANTINGJOEY
  }
  /// <summary>
  /// A request to show one busy message. Heartbeat reads it once and sets it back to NONE, so a
  /// value shows its text once. GEMS is accepted but shows nothing.
  /// </summary>
  public ETalking m_talkingState = ETalking.NONE;

  /// <summary>
  /// The in-game HUD halves start hidden; Heartbeat turns them on once the local state reaches
  /// GAMEPLAY.
  /// </summary>
  public override void Initialize()
  {
    base.Initialize();

    SharedData.SetActiveUI(m_inGameHUD_TL, false);
    SharedData.SetActiveUI(m_inGameHUD_TR, false);
  }

  //////////////////////////////////////////////////////////////////////////
  private int m_gems = 0;
  /// <summary>
  /// Cached formatted strings, rebuilt on every Heartbeat and compared against label text so labels
  /// are only written when the text changes.
  /// </summary>
  private string m_sGems = string.Empty;
  private string m_sGemsGained = string.Empty;
  /// <summary>
  /// Order matters below: the ScreenProgress checks run first, then the labels, then the busy and
  /// timeout logic, then closing the login popup. The options-panel work comes last because of the
  /// early return.
  /// </summary>
  public override void Heartbeat()
  {
    base.Heartbeat();

    GameManager gm = Core.GameManager;
    AnimalJamManager ajm = Core.AnimalJamManager;
    var sm = Core.StatManager;

    m_gems = (int)sm.GetGems();
    m_sGems = SharedData.FormatNumber(m_gems);

    // If there is no level manager, m_sGemsGained keeps its last value instead of being cleared.
    if (gm.ObjectManager != null && gm.ObjectManager.LevelManager != null)
    {
      m_sGemsGained = SharedData.FormatNumber((int)gm.ObjectManager.LevelManager.GemsGained);
    }

    StatManager.ELocalStateManager lm = sm.LocalStateManager;
    Actor_Player.EScreenProgress ss = Actor_Player.EScreenProgress.UNASSIGNED;
    // JUMP is the fallback when no menu exists yet, so the mode tables below are still indexed
    // with a valid value.
    UI_Menu.EModeType modetype = UI_Menu.EModeType.JUMP;
    if (gm.ObjectManager != null && gm.ObjectManager.Menu != null)
    {
      modetype = gm.ObjectManager.Menu.ModeIdx;
    }
    if (gm.ObjectManager != null && gm.ObjectManager.Player != null)
    {
      ss = gm.ObjectManager.Player.ScreenProgress;
    }

    // Only the first ScreenProgress branch that matches runs each frame. Setting the unlocked flag
    // right after the popup stops the unlock from firing again on the next frame while
    // ScreenProgress is still JOEY_UNLOCKED.
    if (ss == Actor_Player.EScreenProgress.JOEY_UNLOCKED &&
        !sm.GetJoeyUnlocked())
    {
      UnlockJoey();
      sm.SetJoeyUnlocked();
      Debug.Log("Heartbeat: JOEY_UNLOCKED");
    }
    else if (ss == Actor_Player.EScreenProgress.JOEY_TRANSFERED &&
             ajm.InternetConnected &&
             ajm.IsLoggedIn &&
             sm.GetJoeyUnlocked() &&
             !sm.GetJoeyTransfered() &&
             !ajm.CheckingJoeyStatus &&
             !ajm.GrantingJoey &&
             !gm.ObjectManager.TopBar.m_popupJoeyTransferredAccount.activeInHierarchy &&
             !gm.ObjectManager.TopBar.m_popupJoeyTransferredDevice.activeInHierarchy)
    {
      // Every guard must hold, including no check or grant already in flight and neither "already
      // transferred" popup open. Without them CheckJoeyStatus would be called again on every frame
      // while ScreenProgress stays JOEY_TRANSFERED.
      Debug.Log("Heartbeat: JOEY_TRANSFERED");
      ajm.CheckJoeyStatus();
    }
    else if (ss == Actor_Player.EScreenProgress.LOGIN &&
             ajm.InternetConnected &&
             !ajm.IsLoggedIn &&
             !sm.GetLoginPrompted())
    {
      // The branch already requires a connection, so this opens the login popup. SetLoginPrompted
      // stops it from opening by itself again.
      gm.ObjectManager.TopBar.BtnClicked_AJLogin();
      sm.SetLoginPrompted();
      Debug.Log("Heartbeat: LOGIN");
    }

    bool bInGameState = sm.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY;
    if (bInGameState)
    {
      if (m_shownGameModeStart == false)
      {
        SharedData.SetActiveUI(m_modeStart, true);
        // The mode table is indexed by the enum's integer value; for example, a mode value of 2
        // reads m_modes[2] for both the sprite and the localization key.
        m_modeStartSprite.spriteName = gm.ObjectManager.Menu.m_modeSelect.m_modes[(int)modetype].m_modeSpriteName;
        m_modeStartSprite.MakePixelPerfect();
        m_locModeStartName.key = gm.ObjectManager.Menu.m_modeSelect.m_modes[(int)modetype].m_modeNameLocKey;
        m_locModeStartName.Localize();
        m_shownGameModeStart = true;
      }

      // In GEMS mode the height label shows the time left instead of the height gained.
      if (modetype == UI_Menu.EModeType.GEMS)
      {
        float timeRemaining = (float)gm.ObjectManager.Player.TimeRemaining;
        string sTimeRemaining = SharedData.FormatTimeMili(timeRemaining);
        if (m_labelHeight.text != sTimeRemaining)
        {
          m_labelHeight.text = sTimeRemaining;
        }
      }
      else
      {
        int height = (int)gm.ObjectManager.LevelManager.HeightGainedInt;
        string sHeight = SharedData.FormatNumber(height);
        if (m_labelHeight.text != sHeight)
        {
          m_labelHeight.text = sHeight;
        }
      }

      SharedData.SetActiveUI(m_inGameHUD_TL, true);
      SharedData.SetActiveUI(m_inGameHUD_TR, true);

      // Each mode swaps in its own left and right icons, taken from the two replacement lists at
      // the mode's index.
      if (m_modeIconL.spriteName != m_modeIcons_heightReplace[(int)modetype])
      {
        m_modeIconL.spriteName = m_modeIcons_heightReplace[(int)modetype];
      }
      if (m_modeIconR.spriteName != m_modeIcons_gemReplace[(int)modetype])
      {
        m_modeIconR.spriteName = m_modeIcons_gemReplace[(int)modetype];
      }

      // The menu bar and options button tweens play forward once, on the first gameplay frame.
      if (m_playedBars == false)
      {
        m_menuBar.Play(true);
        m_optionsBtn.Play(true);
        m_playedBars = true;
      }
    }

    SharedData.SetActiveUI(m_labelHeight.gameObject, bInGameState);

    // Because && short-circuits, Player is only read when the state is GAMEPLAY. An item counts
    // only while the player is alive.
    bool bHasMagnet = lm == StatManager.ELocalStateManager.GAMEPLAY && gm.ObjectManager.Player.Magnet != null && gm.ObjectManager.Player.Alive;
    bool bHasShield = lm == StatManager.ELocalStateManager.GAMEPLAY && gm.ObjectManager.Player.Shield != null && gm.ObjectManager.Player.Alive;

    SharedData.SetActiveUI(m_equippedMagnet, bHasMagnet);
    SharedData.SetActiveUI(m_equippedShield, bHasShield);

    if (bHasMagnet)
    {
      string magnetSecondsRemain = SharedData.FormatTime(gm.ObjectManager.Player.Magnet.Lifetime);
      m_magnetTimer.text = magnetSecondsRemain;

      // The pickup effect is hidden whenever the item's timer is showing.
      m_magFX.SetActive(false);
    }
    if (bHasShield)
    {
      string shieldSecondsRemain = SharedData.FormatTime(gm.ObjectManager.Player.Shield.Lifetime);
      m_shieldTimer.text = shieldSecondsRemain;

      m_shieldFX.SetActive(false);
    }

    if (ajm.IsLoggedIn)
    {
      string login = sm.GetAnimalJamLoginName();
      if (m_loggedInName.text != login)
      {
        m_loggedInName.text = login;
      }
    }

    // Talking opens the busy popup here, but the line that sets it to bTalking further down can
    // close it again in the same call if no request is in flight.
    if (m_talkingState != ETalking.NONE)
    {
      switch (m_talkingState)
      {
          case ETalking.BUDDIES: Talking("talkingbuddies"); break;
          case ETalking.GEMS: break;
          case ETalking.LEADERBOARD: Talking("talkingleaderboards"); break;
          case ETalking.LOGGINGIN: Talking("talkinglogin"); break;
          case ETalking.SCORE: Talking("talkingscores"); break;
          case ETalking.PHOTO: Talking("savingphoto"); break;
          case ETalking.CHECKINGJOEY: Talking("Checking Joey"); break;
          case ETalking.LOADINGVIDEO: Talking("Loading Video..."); break;
          case ETalking.GRANTINGJOEY: Talking("Giving Joey"); break;
      }

      m_talkingState = ETalking.NONE;
    }

    // True while any AnimalJamManager request is pending or a video is loading; it drives both the
    // busy popup and the timeout.
    bool bTalking = ajm.GettingBuddies ||
                    ajm.GettingLeaderboards ||
                    ajm.LoggingIn ||
                    ajm.SettingScores ||
                    ajm.CheckingJoeyStatus ||
                    m_loadingVideo ||
                    ajm.GrantingJoey;

    // For example, with TimeOut = 10 and about 60 frames per second, roughly 600 calls pass before
    // TimedOut fires.
    if (m_timeOutTimer > 0f && m_timeOutSet == true)
    {
      m_timeOutTimer -= Time.deltaTime;
      if (m_timeOutTimer <= 0f)
      {
        TimedOut();
      }
    }

    // Disarming when the busy period ends means the next request starts with a full timer instead
    // of the leftover time.
    if (bTalking == false && m_timeOutSet == true)
    {
      m_timeOutSet = false;
    }

    // bTalking was computed before TimedOut could run. So on the frame a timeout fires while a
    // request still looks pending, this arms a fresh timer straight away.
    if (bTalking == true && m_timeOutSet == false)
    {
      m_timeOutTimer = ajm.TimeOut;
      m_timeOutSet = true;
    }

    SharedData.SetActiveUI(m_popupTalking, bTalking);

    if (m_labelGems.text != m_sGems)
    {
      m_labelGems.text = m_sGems;
    }

    // The second label depends on the mode: gems gained this run in GEMS mode, survival time in
    // SPEED mode, and total gems in every other mode.
    if (modetype == UI_Menu.EModeType.GEMS)
    {
      if (m_labelGems2.text != m_sGemsGained)
      {
        m_labelGems2.text = m_sGemsGained;
      }
    }
    else if (modetype == UI_Menu.EModeType.SPEED)
    {
      float surviveTime = (float)gm.ObjectManager.Player.SurviveTime;
      string sSurviveTime = SharedData.FormatTimeMili(surviveTime);
      if (m_labelGems2.text != sSurviveTime)
      {
        m_labelGems2.text = sSurviveTime;
      }
    }
    else
    {
      if (m_labelGems2.text != m_sGems)
      {
        m_labelGems2.text = m_sGems;
      }
    }

    // close popup when logged in, but was the log in popup
    if (ajm.IsLoggedIn && m_popupLogin.activeInHierarchy)
    {
      SharedData.SetActiveUI(m_popupLogin, false);
      LoginPopupClosed();
      if (ss == Actor_Player.EScreenProgress.LOGIN)
      {
        // A transfer comes before the leaderboard. It needs the Joey unlocked and not yet sent
        // under either transfer flag; otherwise a finished run with height above zero goes to the
        // leaderboard.
        if (ajm.InternetConnected &&
           ajm.IsLoggedIn &&
           sm.GetJoeyUnlocked() &&
           !sm.GetJoeyTransfered() &&
           !sm.GetJoeyTransferedUser())
        {
          Debug.Log("Close Logic: Set JOEY_TRANSFERED");
          gm.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_TRANSFERED;
        }
        else if (sm.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY &&
                 !gm.ObjectManager.Player.Alive &&
                 (int)gm.ObjectManager.LevelManager.HeightGainedInt > 0)
        {
          Debug.Log("Close Logic: Set LEADERBOARD");
          gm.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
        }
      }

      Debug.Log("Close Login");
    }

    // Everything below only matters while the options panel is open, so it is skipped on all other
    // frames.
    if (!m_options.activeInHierarchy) return;

    // The gems-transferring popup follows GrantingGems, so it closes by itself when the grant
    // ends.
    SharedData.SetActiveUI(m_popupGemsTranfering, ajm.GrantingGems);

    if (m_animalJamName.selected)
    {
      SharedData.BlinkCarat(m_animalJamName);
    }

    if (m_animalJamPassword.selected)
    {
      SharedData.BlinkCarat(m_animalJamPassword);
    }
  }

  /// <summary>
  /// When the Joey-transfer step times out, the next screen depends on the state. After a finished
  /// run it goes to LEADERBOARD if the summary is already showing, otherwise to SUMMARY. Outside a
  /// finished run it goes to UNASSIGNED. Error then shows the popup, pauses gameplay and resets
  /// AnimalJamManager, and the reset runs again after the timer is cleared.
  /// </summary>
  public void TimedOut()
  {
    Actor_Player.EScreenProgress ss = Core.GameManager.ObjectManager.Player.ScreenProgress;
    StatManager.ELocalStateManager lm = Core.StatManager.LocalStateManager;
    if (ss == Actor_Player.EScreenProgress.JOEY_TRANSFERED)
    {
      if (lm == StatManager.ELocalStateManager.GAMEPLAY &&
          !Core.GameManager.ObjectManager.Player.Alive)
      {
        if (Core.GameManager.ObjectManager.Results.m_summaryGO.activeInHierarchy)
        {
          Debug.Log("TimedOut: TO LEADERBOARD");
          Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
        }
        else
        {
          Debug.Log("TimedOut: TO SUMMARY");
          Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.SUMMARY;
        }
      }
      else
      {
        Debug.Log("TimedOut: TO UNASSIGNED");
        Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.UNASSIGNED;
      }
    }
    Error("errortimeout", "timedout");
    m_timeOutTimer = 0f;
    m_timeOutSet = false;
    Core.AnimalJamManager.Reset();
  }

  public void BtnClicked_Options()
  {
    // The options panel stays closed only while the player is dead during gameplay or the
    // transition into it. In every other state, including the menu, it opens and logs an analytics
    // event.
    bool bShowGear = true;
    StatManager.ELocalStateManager lm = Core.StatManager.LocalStateManager;
    if (lm == StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY ||
        lm == StatManager.ELocalStateManager.GAMEPLAY)
    {
      if (Core.GameManager.ObjectManager.Player.Alive == false)
      {
        bShowGear = false;
      }
    }

    if (bShowGear)
    {
      Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS, "open");
      SharedData.SetActiveUI(m_options, true);
    }
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  public void PopupGemsNotEnough(bool InShowPopup)
  {
    SharedData.SetActiveUI(m_popupGemsNotEnough, InShowPopup);
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  public void BtnClicked_TransferGems()
  {
    // The amount label is filled in first, so the confirmation popup shows the current total. With
    // zero gems, or a negative count, an error appears instead of the popup.
    int lGems = (int)Core.StatManager.GetGems();
    m_gemTransferAmount.text = SharedData.FormatNumber(lGems);

    if (lGems > 0)
    {
      SharedData.SetActiveUI(m_popupGemsTransfer, true);
    }
    else
    {
      Error("errornogems", "error");
    }
  }

  public void BtnClicked_TransferGemsYes()
  {
    // Gems are read again because the count may have changed since the confirmation opened. The
    // transferring popup itself is shown by Heartbeat while GrantingGems is true.
    int gems = (int)Core.StatManager.GetGems();
    m_gemTransferingAmount.text = SharedData.FormatNumber(gems);

    SharedData.SetActiveUI(m_popupGemsTransfer, false);

    Core.AnimalJamManager.GiveGems();
  }

  public void BtnClicked_TransferJoey()
  {
    // Without an unlocked Joey only the requirement popup opens and no status check is sent.
    bool unlocked = Core.StatManager.GetJoeyUnlocked();

    if (unlocked == false)
    {
      SharedData.SetActiveUI(m_popupJoeyRequirement, true);
      return;
    }

    Core.AnimalJamManager.CheckJoeyStatus();
    Debug.Log("BtnClicked_TransferJoey");
  }

  public void ShowJoeyTransferred()
  {
    SharedData.SetActiveUI(m_popupJoeyTransferred, true);
  }

  public void ShowJoeyTransferredAlreadyAccount()
  {
    // Heartbeat skips its own status check while this popup or the device popup is open.
    SharedData.SetActiveUI(m_popupJoeyTransferredAccount, true);
  }

  public void ShowJoeyTransferredAlreadyDevice()
  {
    SharedData.SetActiveUI(m_popupJoeyTransferredDevice, true);
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  // AJ LOGIN

  public void BtnClicked_AJLogin()
  {
    // The analytics event is logged even when there is no connection. In that case an error
    // appears instead of the login popup.
    Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS, "login");
    if (Core.AnimalJamManager.InternetConnected)
    {
      SharedData.SetActiveUI(m_popupLogin, true);
    }
    else
    {
      Error("errorinternet", "error");
    }
  }

  public void BtnClicked_AJLoginServer()
  {
    // The typed name and password are passed exactly as entered, with no checks here.
    Core.AnimalJamManager.Login(m_animalJamName.text, m_animalJamPassword.text);
  }

  public void BtnClicked_AJLogout()
  {
    Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS, "logout");
    Core.AnimalJamManager.Logout();
  }

  /// <summary>
  /// Each tween is reset before it plays, so it always runs from its starting point; here they play
  /// backward, and HideTopBar plays them forward. Null tweens are skipped.
  /// </summary>
  public void ShowTopBar()
  {
    ResetAndPlay(m_TR_Menu, false);
    ResetAndPlay(m_TL_Menu, false);
    ResetAndPlay(m_TL_InGame, false);
    ResetAndPlay(m_TR_InGame, false);
    SharedData.PlayAudio("menuBannerIn");
  }

  public void HideTopBar()
  {
    ResetAndPlay(m_TR_Menu, true);
    ResetAndPlay(m_TL_Menu, true);
    ResetAndPlay(m_TL_InGame, true);
    ResetAndPlay(m_TR_InGame, true);
    SharedData.PlayAudio("menuBannerOut");
  }

  /// <summary>
  /// Reset before Play makes the tween start from the beginning even if it was stopped halfway.
  /// </summary>
  private void ResetAndPlay(UITweener InTweener, bool InForward)
  {
    if (InTweener != null)
    {
      InTweener.Reset();
      InTweener.Play(InForward);
    }
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  // TUTORIAL

  public void ShowTutorial()
  {
    SharedData.SetActiveUI(m_tutorial, true);
    // Records that the tutorial has been shown; closing it is handled by BtnClicked_TutorialClose.
    Core.StatManager.SetTutorial(true);
  }

  public void BtnClicked_TutorialClose()
  {
    // Play starts only when the options panel isn't open; closing the tutorial from options does
    // not start a run.
    if (!m_options.activeSelf)
    {
      Core.GameManager.ObjectManager.Menu.BtnClicked_Play();
    }
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  public void Success(string InLocKey)
  {
    // Shows a toast with fixed icons and pauses gameplay, as Error does, but leaves
    // AnimalJamManager alone.
    UI_Toast.Toast t = new UI_Toast.Toast();
    t.m_locKey = InLocKey;
    t.m_spriteL = "icn_notify";
    t.m_spriteR = "icn_AJ_emblem";
    Core.GameManager.ObjectManager.Toast.AddToast(t, false);
    if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY)
    {
      Core.GameManager.SetPaused(true);
    }
  }

  public void Talking(string InLocKey)
  {
    // The text is localized before the busy popup is shown.
    m_locTalking.key = InLocKey;
    m_locTalking.Localize();
    SharedData.SetActiveUI(m_popupTalking, true);
  }

  public void Error(string InLocKey = "error", string InLocTitleKey = "error")
  {
    // Besides showing the popup, this pauses gameplay and resets AnimalJamManager, so any error
    // also cancels whatever request was in flight.
    m_locError.key = InLocKey;
    m_locError.Localize();
    m_locErrorTitle.key = InLocTitleKey;
    m_locErrorTitle.Localize();
    SharedData.SetActiveUI(m_popupError, true);
    if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY)
    {
      Core.GameManager.SetPaused(true);
    }
    Core.AnimalJamManager.Reset();
  }

  public void UnlockJoey()
  {
    SharedData.SetActiveUI(m_popupJoeyUnlocked, true);
    SharedData.PlayAudio("Items Unlocked");
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  // ERROR

  public void BtnClicked_CloseError()
  {
    // ScreenProgress and the local state are read before ResumeFromPopup, so the routing below
    // uses the values from when the error was showing.
    Actor_Player.EScreenProgress ss = Core.GameManager.ObjectManager.Player.ScreenProgress;
    StatManager.ELocalStateManager lm = Core.StatManager.LocalStateManager;

    ResumeFromPopup();

    // The JOEY_TRANSFERED routing matches TimedOut.
    if (ss == Actor_Player.EScreenProgress.JOEY_TRANSFERED)
    {
      if (lm == StatManager.ELocalStateManager.GAMEPLAY &&
          !Core.GameManager.ObjectManager.Player.Alive)
      {
        if (Core.GameManager.ObjectManager.Results.m_summaryGO.activeInHierarchy)
        {
          Debug.Log("BtnClicked_ClosePopup: TO LEADERBOARD");
          Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
        }
        else
        {
          Debug.Log("BtnClicked_ClosePopup: TO SUMMARY");
          Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.SUMMARY;
        }
      }
      else
      {
        Debug.Log("BtnClicked_ClosePopup: TO UNASSIGNED");
        Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.UNASSIGNED;
      }
    }
    // After a login failure in the menu, ScreenProgress is cleared and the login popup opens
    // again. During gameplay the target screen depends on the visible panel: JOEY_UNLOCKED if its
    // popup is up, LEADERBOARD if the summary is shown, otherwise SUMMARY. Then the summary's
    // finish handler runs.
    if (ss == Actor_Player.EScreenProgress.CREDENTIALS)
    {
      if (lm == StatManager.ELocalStateManager.MENU)
      {
        Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.UNASSIGNED;
        BtnClicked_AJLogin();
        Debug.Log("BtnClicked_CloseError: BtnClicked_AJLogin -> BtnClicked_AJLogin");
      }
      else
      {
        if (Core.GameManager.ObjectManager.TopBar.m_popupJoeyUnlocked.activeInHierarchy)
        {
          Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_UNLOCKED;
        }
        else if (Core.GameManager.ObjectManager.Results.m_summaryGO.activeInHierarchy)
        {
          Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
        }
        else
        {
          Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.SUMMARY;
        }

        Debug.Log("BtnClicked_CloseError: SUMMARY " + Core.GameManager.ObjectManager.Player.ScreenProgress.ToString());

        Core.GameManager.ObjectManager.Results.Summary.BtnClicked_SummaryFinish();
      }
    }
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  public void BtnClicked_ClosePopup()
  {
        // Only writes an error-level log entry; it changes no state.
        Debug.LogError("BtnClicked_ClosePopup");
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  // AJ LOGIN

  public void BtnClicked_LoginClose()
  {
    // The routing below reads the login state after the popup closes: a pending Joey transfer
    // comes first, otherwise a dead player during gameplay goes to the leaderboard.
    LoginPopupClosed();
    bool ajInternet = Core.AnimalJamManager.InternetConnected;
    // Counting as logged in also requires a connection.
    bool ajLoggedIn = ajInternet && Core.AnimalJamManager.IsLoggedIn;
    if (ajLoggedIn &&
        Core.StatManager.GetJoeyUnlocked() &&
        !Core.StatManager.GetJoeyTransfered())
    {
      Debug.Log("BtnClicked_LoginClose: JOEY_TRANSFERED");
      Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_TRANSFERED;
    }
    else if (Core.GameManager.ObjectManager.Player.InGamePlay &&
             !Core.GameManager.ObjectManager.Player.Alive)
    {
      if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY ||
          Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY)
      {
        Debug.Log("BtnClicked_LoginClose: LEADERBOARD");
        Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
      }
    }
  }

  /// <summary>
  /// Undoes the pause that the login popup holds when the app resumes under it
  /// (GameManager.AppPausing), as BtnClicked_CloseError does; while the options panel is still
  /// open the game stays paused.
  /// </summary>
  private void LoginPopupClosed()
  {
    if (!m_options.activeInHierarchy)
    {
      ResumeFromPopup();
    }
  }

  private void ResumeFromPopup()
  {
    // During gameplay the HUD handles resuming; in any other state the pause flag is simply
    // cleared.
    if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY)
    {
      Core.GameManager.ObjectManager.HUD.ResumeGameplay();
    }
    else
    {
      Core.GameManager.SetPaused(false);
    }
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  // UNLOCKED JOEY

  public void BtnClicked_JoeyUnlocked_Closed()
  {
    bool ajInternet = Core.AnimalJamManager.InternetConnected;
    bool ajLoggedIn = ajInternet && Core.AnimalJamManager.IsLoggedIn;
    Actor_Player.EScreenProgress CurrentScreenProgress = Core.GameManager.ObjectManager.Player.ScreenProgress;
    // Tried in order: a first login prompt, then a Joey transfer, then the leaderboard. Each step
    // is skipped when ScreenProgress already holds its target, so it isn't set again.
    if (!Core.StatManager.GetLoginPrompted() &&
        ajInternet &&
        !Core.AnimalJamManager.IsLoggedIn &&
        CurrentScreenProgress != Actor_Player.EScreenProgress.LOGIN)
    {
      Debug.Log("BtnClicked_JoeyUnlocked_Closed: LOGIN");
      Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LOGIN;
    }
    else if (ajLoggedIn &&
        Core.StatManager.GetJoeyUnlocked() &&
        !Core.StatManager.GetJoeyTransfered() &&
        CurrentScreenProgress != Actor_Player.EScreenProgress.JOEY_TRANSFERED)
    {
      Debug.Log("BtnClicked_JoeyUnlocked_Closed: JOEY_TRANSFERED");
      Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_TRANSFERED;
    }
    else if (Core.GameManager.ObjectManager.Player.InGamePlay &&
             !Core.GameManager.ObjectManager.Player.Alive &&
             CurrentScreenProgress != Actor_Player.EScreenProgress.LEADERBOARD)
    {
      Debug.Log("BtnClicked_JoeyUnlocked_Closed: LEADERBOARD");
      Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
    }
  }

  //////////////////////////////////////////////////////////////////////////////////////////

  // TRANSFER JOEY

  public void BtnClicked_JoeyTransfered_Closed()
  {
    // After the transfer popup closes, a dead player during gameplay goes to the leaderboard; in
    // every other case ScreenProgress is cleared to UNASSIGNED.
    if (Core.GameManager.ObjectManager.Player.InGamePlay)
    {
      if (!Core.GameManager.ObjectManager.Player.Alive)
      {
      Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
      }
      else
      {
        Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.UNASSIGNED;
      }
    }
    else
    {
      Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.UNASSIGNED;
    }
  }

  public void BtnClicked_SendAnotherJoeyYes()
  {
    Debug.Log("BtnClicked_SendAnotherJoeyYes");

    SharedData.SetActiveUI(m_popupJoeyTransferredDevice, false);

    int tmpGems = (int)Core.StatManager.GetGems();
    // A second transfer from the same device needs at least JoeyCost gems. For example, with a
    // cost of 500, 500 gems starts GrantJoey(true) while 499 shows the error.
    if (tmpGems >= (int)Core.StatManager.JoeyCost)
    {
      Core.AnimalJamManager.GrantJoey(true);
    }
    else
    {
      Error("You need " + Core.StatManager.JoeyCost.ToString() + " Gems to transfer another Joey from this device to AnimalJam.com", "error");
    }
  }

  public void BtnClicked_SendAnotherJoeyNo()
  {
    Debug.Log("BtnClicked_SendAnotherJoeyNo");

    // Declining a second transfer closes the device popup. After a finished run it also goes to
    // the leaderboard; otherwise ScreenProgress is left unchanged.
    SharedData.SetActiveUI(m_popupJoeyTransferredDevice, false);

    if (Core.GameManager.ObjectManager.Player.InGamePlay &&
        !Core.GameManager.ObjectManager.Player.Alive)
    {
      Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
    }
  }

  public void BtnClicked_QuitAJJump()
  {
    SharedData.SetLoading();
    // The loading state and the TRANS_TO_MENU state are set before the Game level reloads.
    Core.StatManager.SetState(StatManager.ELocalStateManager.TRANS_TO_MENU);
    SharedData.LoadLevel("Game");
  }

  public void ErrorVersionControl()
  {
    Error("Download the latest version of AJ Jump.", "Out of Date");
  }

  public void EndGameMode()
  {
    // Shows the finished message for the current mode at most once, using the same mode-table
    // index as the start banner.
    if (!m_shownGameModeEnd)
    {
      UI_Menu.EModeType modetype = Core.GameManager.ObjectManager.Menu.ModeIdx;
      SharedData.SetActiveUI(m_modeEnd, true);
      m_locModeFinished.key = Core.GameManager.ObjectManager.Menu.m_modeSelect.m_modes[(int)modetype].m_modeFinishedLocKey;
      m_locModeFinished.Localize();
      m_shownGameModeEnd = true;
    }
  }
}
