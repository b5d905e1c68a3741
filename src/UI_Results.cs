/*
 * Drives the end-of-run results screen: each Heartbeat reads the player's screen progress and the
 * menu category to choose among the unlocks, summary and leaderboard panels, and the leaderboard
 * can also open from the shop menu. Ten reusable leaderboard rows are built once in Initialize and
 * refilled from device scores or from buddy and global lists that AnimalJamManager fetches.
 * SetSelection starts a fetch and raises m_settingLeaderboard; later Heartbeats wait until the
 * manager is no longer fetching, then copy the results into the rows. Replay and Menu submit
 * editable rows' scores before reloading the scene or, in the menu state, just hiding the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Results : UI 
{
	#region Parameters


    
    public enum ELeaderboard{

        LOCAL = 1,
        BUDDIES = 2,
        AJ = 3,
    };

    /// <summary>
    /// UNASSIGNED is the default value of an ETime field, so m_currentLeaderboardTime starts there
    /// and differs from the desired ALLTIME until the first leaderboard Heartbeat paints the tabs.
    /// </summary>
    public enum ETime{
        
        UNASSIGNED,
        
        ALLTIME,
        WEEKLY,
    };

	#region Variables
    private int m_unlockedIdx = 0;	// number of items player has unlocked, used to display unlocked items
    private ETime m_currentLeaderboardTime;	// ALL TIME or WEEKLY

    /// <summary>
    /// True while the unlocks panel is shown; Heartbeat updates it from the screen state each
    /// frame.
    /// </summary>
    public bool ShowUnlocks{
        get{ return m_showUnlocks; }
    }
    
    // called by next unlocked button
    public void BtnClicked_UnlockedNext(){
        
        // Wraps forward: with 3 unlocked items the index goes 0, 1, 2 and then back to 0.
        m_unlockedIdx++;
        if(m_unlockedIdx > Core.GameManager.ObjectManager.HUD.UnlockedItems.Count - 1){
            m_unlockedIdx = 0;
        }
    }
    
    // called by prev unlocked button
    public void BtnClicked_UnlockedPrev(){

        // Wraps backward: from 0 with 3 items the index goes to 2.
        m_unlockedIdx--;
        if(m_unlockedIdx < 0){
            m_unlockedIdx = Core.GameManager.ObjectManager.HUD.UnlockedItems.Count - 1;
        }
    }

    
    #endregion

	

	#region Private Parameters
	
	//	ui
	public GameObject           m_root;
	public GameObject	        m_leaderboardGO;
	public GameObject	        m_summaryGO;
    public GameObject           m_unlocksGO;
    public GameObject           m_unlocksScrollButtonsGO;    // optional, if more than 1 unlocked item this will show
	public GameObject	        m_prefabLeaderboardFriend;
	
	public GameObject	        m_noInternet;
	public GameObject	        m_notLoggedIn;
    public GameObject           m_gameSummary;
    public GameObject           m_buttonReplay;
    public GameObject           m_weeklyToggle;

    public UI_Summary           Summary;
    
	public UILocalize			m_gameModeLabel;
	public UISprite				m_gameModeSprite;
	public UILabel				m_labelScore;
    public UILabel				m_labelBonus;
    public UILabel				m_labelRecord;
    public UILabel				m_labelWorldRecord;

    public UILabel              m_labelUnlockedAmount;

    public UILabel      m_weeklyTabLabel;
    public UILabel      m_allTimeTabLabel;
    
    public UIGrid		        m_leaderboardGrid;
	/// <summary>
	/// Filled with ten rows in Initialize; every row loop in this class goes by this list's count.
	/// </summary>
	public List<UI_LeaderboardFriend>	m_leaderboardFriends = new List<UI_LeaderboardFriend>();
	
	/// <summary>
	/// Details of the friend last passed to ShowFriend, copied here and then written to the labels
	/// by FormatFriendDisplay.
	/// </summary>
	private string		        m_friendName;
	private float		        m_friendScore;
	private int			        m_friendRevives;
	private int			        m_friendFans;
	private int			        m_friendSprings;
	private int			        m_friendTrampolines;
	private int			        m_friendCannons;
	private int			        m_friendRockets;
	private int			        m_friendJetpacks;
	private int			        m_friendMagnets;
	private int			        m_friendShields;
	private int                 m_friendJetpackPickups;
    private int                 m_friendMagnetPickups;
    private int                 m_friendShieldPickups;
	
	public FriendDetails	    m_friendDetails;
	
	[System.Serializable]
	public class FriendDetails{
		public GameObject    m_details;
		public GameObject    m_jetpack;
		public GameObject    m_shield;
		public GameObject    m_magnet;
		public UILabel      m_labelName;
		public UILabel      m_labelScore;
		public UILabel      m_labelRevives;
		public UILabel      m_labelFanAmount;
		public UILabel      m_labelSpringAmount;
		public UILabel      m_labelTrampolineAmount;
		public UILabel      m_labelCannonAmount;
		public UILabel      m_labelRocketAmount;
		public UILabel      m_labelJetpackAmount;
		public UILabel      m_labelMagnetAmount;
		public UILabel      m_labelShieldAmount;
	}
	
	//	logic
	private bool		        m_leaderboardSet = false;
	
	//	game logic
	private bool		        m_usedJetpack;
	private bool		        m_usedMagnet;
	private bool		        m_usedShield;
	/// <summary>
	/// Set by the close button; nothing shown here clears it, so the unlocks panel stays hidden for
	/// the rest of this component's life.
	/// </summary>
	private bool		        m_unlocksClosed = false;
    private bool                m_unlocksSlamClosed = false;
	/// <summary>
	/// Nothing shown here clears it, so SaveStats runs at most once for this component.
	/// </summary>
	private bool		        m_statsSaved = false;
    private bool                m_showUnlocks = false;

    // showing unlocked items sprite and text
    public UISprite     m_unlockedSprite;
    public UISprite     m_devicePlank;
    public UISprite     m_buddiesPlank;
    public UISprite     m_animaljamPlank;
    public UISprite     m_weeklyTabSprite;
    public UISprite     m_allTimeTabSprite;
    public UILocalize   m_locUnlockedName;

    /// <summary>
    /// Plank colours for the selected and other leaderboard tabs; SetTweens finds the selected tab
    /// by comparing a plank's colour with m_tabHighlightColor.
    /// </summary>
    public Color        m_tabHighlightColor;
    public Color        m_tabBaseColor;

    public Color        m_activeTabLabelColor;
    public Color        m_notActiveTabLabelColor;
    public Color        m_activeTabSpriteColor;
    public Color        m_notActiveTabSpriteColor;
    
	#endregion
	
	#endregion
    public TweenPosition m_deviceBtnTween;	// needed because tweens stop when updating colors
    public TweenPosition m_buddiesBtnTween;
    public TweenPosition m_ajBtnTween;


    #region Unity (Heartbeat, etc...)
    /// <summary>
    /// Raised at the end of every SetSelection and cleared by Heartbeat once AnimalJamManager has
    /// finished fetching.
    /// </summary>
    private bool m_settingLeaderboard = false;
    private bool m_savingStats = false;
    private ELeaderboard m_leaderboard;
    /// <summary>
    /// True once UpdateLeaderboard has made its first selection for the current leaderboard visit;
    /// Heartbeat clears it when leaving the leaderboard screen.
    /// </summary>
    private bool m_setSelection = false;
    private ETime m_desiredLeaderboardTime = ETime.ALLTIME;	// desired leaderboard tab user wants to see (ALL TIME, WEEKLY), may not have data back
    /// <summary>
    /// Resets all planks, builds the ten rows under the grid with zero local position, identity
    /// rotation and unit scale, lays them out, and selects the device board so the rows start
    /// filled with local scores.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        m_devicePlank.color = m_tabBaseColor;
        m_buddiesPlank.color = m_tabBaseColor;
        m_animaljamPlank.color = m_tabBaseColor;
        
		for (int i = 0; i < 10; i++) {
			
			GameObject newObject = SharedData.Instance(m_prefabLeaderboardFriend) as GameObject;
			newObject.transform.parent = m_leaderboardGrid.gameObject.transform;
			newObject.transform.localPosition = SharedData.Zero;
			newObject.transform.localRotation = SharedData.Identity;
			newObject.transform.localScale = SharedData.One;
			newObject.name = "Friend: " + i;
			
			UI_LeaderboardFriend newFriend = newObject.GetComponent<UI_LeaderboardFriend>();
			m_leaderboardFriends.Add(newFriend);
		}
	
        m_leaderboardGrid.Reposition();

        // The time argument isn't used for the device board, and since m_desiredLeaderboardTime
        // starts as ALLTIME no tab reset happens here either.
        SetSelection(ELeaderboard.LOCAL, ETime.UNASSIGNED);
    }
	
	public override void Heartbeat(){
		
		base.Heartbeat();
		
		// need this in every ui sub-class
		Actor_Player.EScreenProgress screenState = Core.GameManager.ObjectManager.Player.ScreenProgress;
		bool isAtSummary = screenState == Actor_Player.EScreenProgress.SUMMARY;

        // Unlocks show on any screen but the summary, only when the run unlocked at least one item
        // and the player hasn't closed them.
        bool isAtUnlocks = screenState != Actor_Player.EScreenProgress.SUMMARY && Core.GameManager.ObjectManager.HUD.UnlockedItems.Count > 0 && !m_unlocksClosed;

        // set unlocks idx to the last item when unlocks is shown
        if(m_showUnlocks != isAtUnlocks){
            m_unlockedIdx = Core.GameManager.ObjectManager.HUD.UnlockedItems.Count - 1;
            m_showUnlocks = isAtUnlocks;
        }

        // The leaderboard also counts as shown when the shop menu is on its leaderboards category,
        // which is how it opens outside a run.
        bool isAtLeaderboards = screenState == Actor_Player.EScreenProgress.LEADERBOARD || Core.GameManager.ObjectManager.Menu.CurrentCategory == DataHolder_Shop.EShopCategory.LEADERBOARDS;
        // disable root when not on leaderboard or summary
        SharedData.SetActiveUI(m_root, isAtLeaderboards || isAtSummary);


        if(!isAtLeaderboards){
            // unassign local leaderboard if not at leaderboards screen
            if(m_localLeaderboardSet){
                m_localLeaderboardSet = false;
            }
            
        }

		// Past this point the root is active, which the line above allows only on the leaderboard
		// or summary screen.
		if(!m_root.activeInHierarchy){
			return;
		}

        // The mode label follows the menu's selected mode and is re-localized only when its key
        // changes, not every frame.
        if(m_gameModeLabel.key != Core.GameManager.ObjectManager.Menu.m_modeSelect.m_modes[(int)Core.GameManager.ObjectManager.Menu.ModeIdx].m_modeNameLocKey){
            m_gameModeLabel.key = Core.GameManager.ObjectManager.Menu.m_modeSelect.m_modes[(int)Core.GameManager.ObjectManager.Menu.ModeIdx].m_modeNameLocKey;
            m_gameModeLabel.Localize();
        }


        // set local leaderboard when shown
        if(!m_localLeaderboardSet && isAtLeaderboards){
            SetSelection(ELeaderboard.LOCAL, ETime.ALLTIME);
            m_localLeaderboardSet = true;
        }

        // special panels
		SharedData.SetActiveUI(m_leaderboardGO, isAtLeaderboards);
        SharedData.SetActiveUI(m_unlocksGO, isAtUnlocks);
		SharedData.SetActiveUI(m_summaryGO, isAtSummary);


        // check achievement if player has unlocked all items
        if(isAtSummary){

            Achievement_AllItemsUnlocked();
        }

		// These two screens stop here, before stats are saved, unlocks are drawn or leaderboard
		// rows are filled.
		if( screenState == Actor_Player.EScreenProgress.JOEY_UNLOCKED || screenState == Actor_Player.EScreenProgress.LOGIN ){
			return;
		}

		// save stats but only once!
		if( isAtLeaderboards && Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY && !m_savingStats && !m_statsSaved){
			m_savingStats = true;
			
			Core.GameManager.ObjectManager.Player.SaveStats();
			
			// bandaid fix, but need to make sure this is only saved once
			m_statsSaved = true;
			
			m_savingStats = false;
		}
		
        // set unlocked items image+name
        if(isAtUnlocks){

            // m_unlockedIdx is kept in range by the wrap-around buttons and the reset to the last
            // item above.
            DataHolder_Shop.ShopData unlockedData = Core.GameManager.ObjectManager.HUD.UnlockedItems[m_unlockedIdx];
            // check if sprite changed
            if(m_unlockedSprite.spriteName != unlockedData.m_spriteName){
                Color spriteColor = Color.white;
                m_unlockedSprite.spriteName = unlockedData.m_spriteName;

                // is powerup color its powerup color! :)
                if(unlockedData.m_type == DataHolder_Shop.EType.POWERUP){
                    spriteColor = Core.GameManager.ObjectManager.DataHolderColor.m_boostColors[unlockedData.m_index];
                }
                    m_unlockedSprite.color = spriteColor;
                m_unlockedSprite.MakePixelPerfect();
            }

            // set text label
            if(m_locUnlockedName.key != unlockedData.m_locName){
                m_locUnlockedName.key = unlockedData.m_locName;
                m_locUnlockedName.Localize();
            }


            // hide scroll buttons if only one unlocked item
            SharedData.SetActiveUI(m_unlocksScrollButtonsGO, Core.GameManager.ObjectManager.HUD.UnlockedItems.Count > 1);
            // Shows a 1-based position.
            m_labelUnlockedAmount.text = (m_unlockedIdx+1)+"/"+Core.GameManager.ObjectManager.HUD.UnlockedItems.Count;
        }
		
		
		// if not displaying leaderboards
		if(!isAtLeaderboards){
			
			// Clearing it lets UpdateLeaderboard make a fresh selection the next time the
			// leaderboard is shown.
			if(m_setSelection){
				m_setSelection = false;
			}
			
			return;
		}
		

		// Replay is hidden in the menu state, where no run was played.
		SharedData.SetActiveUI(m_buttonReplay, Core.StatManager.LocalStateManager != StatManager.ELocalStateManager.MENU);
		
		if( isAtLeaderboards ){
			
			UpdateLeaderboard();   
		}


		// While a fetch is pending the tab tweens are replayed each frame; once AnimalJamManager
		// is fetching neither buddies nor leaderboards, the rows are filled from the selected
		// board's list. The device board's rows were already filled by SetLocal, so for it the
		// flag is just cleared.
		if( m_settingLeaderboard ){
			
			SetTweens();
			
			if( !Core.AnimalJamManager.GettingBuddies && !Core.AnimalJamManager.GettingLeaderboards ){
				
				if( m_leaderboard == ELeaderboard.AJ ){
					SetAJ( Core.AnimalJamManager.m_ajPlayers );
				}else if( m_leaderboard == ELeaderboard.BUDDIES ){
					SetAJ( Core.AnimalJamManager.m_ajBuddies );
				}
				
				m_settingLeaderboard = false;
			}

		}


        // set week/all time tabs active color
        if(m_currentLeaderboardTime != m_desiredLeaderboardTime){

            if(m_desiredLeaderboardTime == ETime.WEEKLY){
                m_weeklyTabLabel.color = m_activeTabLabelColor;
                m_weeklyTabSprite.color = m_activeTabSpriteColor;

                m_allTimeTabLabel.color = m_notActiveTabLabelColor;
                m_allTimeTabSprite.color = m_notActiveTabSpriteColor;
            }
            else if(m_desiredLeaderboardTime == ETime.ALLTIME){
                m_weeklyTabLabel.color = m_notActiveTabLabelColor;
                m_weeklyTabSprite.color = m_notActiveTabSpriteColor;

                m_allTimeTabLabel.color = m_activeTabLabelColor;
                m_allTimeTabSprite.color = m_activeTabSpriteColor;
            }

            m_currentLeaderboardTime = m_desiredLeaderboardTime;
        }
	}

    /// <summary>
    /// Runs at most once per component, flagged by m_checkedAchievementAllItemsUnlocked. It counts
    /// enabled shop items and, among them, the unlocked ones, then submits the percentage; with 30
    /// of 40 enabled items unlocked it submits 75.
    /// </summary>
    private void Achievement_AllItemsUnlocked(){
        
        if(!m_checkedAchievementAllItemsUnlocked){

            // Floats so the division below keeps its fraction: 30 / 40 gives 0.75, not 0.
            float totalItems = 0;
            float itemsUnlocked = 0;

            for(int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; i++){
                
                DataHolder_Shop.ShopData data = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];
                
                if(data.m_enabled){
                    totalItems++;
                }
                
                if(data.m_enabled && Core.StatManager.ExternalGetShopDataIsUnlocked(data)){
                    itemsUnlocked++;
                }
                else{
                    Debug.Log("not unlocked: "+data.m_locName+" id: "+data.m_id);
                }
            }

            // Percent of enabled items that are unlocked.
            float percentComplete = (itemsUnlocked / totalItems)*100f;
            
            Debug.Log("unlocked: "+itemsUnlocked+" total: "+totalItems+" %: "+percentComplete);

            Core.GCManager.SubmitAchievement(percentComplete, "AJ_Keymaster");

            m_checkedAchievementAllItemsUnlocked = true;
        }
    }
	
	#endregion
	

	#region Functions

    /// <summary>
    /// Only sets the flag; Heartbeat reads it and hides the unlocks panel from then on.
    /// </summary>
    public void BtnClicked_UnlocksClose(){

        m_unlocksClosed = true;
    }

	/// <summary>
	/// Called every leaderboard frame from Heartbeat. The first call of a visit reselects the
	/// current board with all-time scores and shows the game summary only during gameplay; every
	/// call refreshes the run's height score, the gem count and the saved best score.
	/// </summary>
	public void UpdateLeaderboard(){

		if( !m_setSelection ){
            SetSelection(m_leaderboard, ETime.ALLTIME);
			m_setSelection = true;
            SharedData.SetActiveUI(m_gameSummary, Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY);
		}
		
		int score = (int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
				
		m_labelScore.text = SharedData.FormatNumber( score );
        m_labelBonus.text = SharedData.FormatNumber( (int)Core.StatManager.GetGems() );
		
		m_labelRecord.text = SharedData.FormatNumber( (int)Core.StatManager.GetScore() );
	}
	
	/// <summary>
	/// Resets each row and passes it its index and the current run's score.
	/// </summary>
	public void SetLocal() {
		
		int playerScore = Core.GameManager.ObjectManager.LevelManager.GetScore();
		
		for ( int f = 0; f < m_leaderboardFriends.Count; f++ ) {
			m_leaderboardFriends[f].ResetPlayer();
			m_leaderboardFriends[f].SetLocal( f, playerScore );
		}
	}
	
	/// <summary>
	/// Rows past the end of the list are only reset; with 4 buddies rows 0-3 are filled and rows
	/// 4-9 stay reset.
	/// </summary>
	public void SetAJ( List<AnimalJamManager.AJBuddy> InAJBuddies ) {

		for ( int f = 0; f < m_leaderboardFriends.Count; f++ ) {
			
			m_leaderboardFriends[f].ResetPlayer();
			
			if( f < InAJBuddies.Count ){
				m_leaderboardFriends[f].SetAJ( InAJBuddies[f] );
			}
		}
	}
	
	/// <summary>
	/// Same filling as the buddy overload, for the global player list.
	/// </summary>
	public void SetAJ( List<AnimalJamManager.AJPlayer> InAJPlayers ) {

		for ( int f = 0; f < m_leaderboardFriends.Count; f++ ) {
			m_leaderboardFriends[f].ResetPlayer();

			if( f < InAJPlayers.Count ){
				m_leaderboardFriends[f].SetAJ( InAJPlayers[f] );
			}
		}
	}

    /// <summary>
    /// Set once the completion achievement has been submitted, so later summary frames skip the
    /// count.
    /// </summary>
    bool m_checkedAchievementAllItemsUnlocked = false;
	
	#endregion
	

	
	#region Buttons
	
	/// <summary>
	/// Submits editable rows first, then reloads the current scene in the transition-to-gameplay
	/// state for a new run.
	/// </summary>
	public void BtnClicked_Replay() {
		SubmitLeaderboardScores();
		
		SharedData.SetLoading();
		SharedData.Unload();
		Core.StatManager.SetState(StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY);
		SharedData.LoadLevel(Application.loadedLevelName);
	}
	
	/// <summary>
	/// Only rows marked Edittable save their entries.
	/// </summary>
	void SubmitLeaderboardScores(){

        for(int i=0;i<m_leaderboardFriends.Count;i++){
			if( m_leaderboardFriends[i].Edittable ){
                m_leaderboardFriends[i].SaveLeaderboard();
            }
        }
	}
	
	/// <summary>
	/// Ignored while the on-screen keyboard is up. In the menu state the panel is hidden and the
	/// menu's category cleared without a reload; otherwise the scene reloads in the
	/// transition-to-menu state.
	/// </summary>
	public void BtnClicked_Menu() {
		if( KeyboardOnScreen() ){
			return;
		}

		SubmitLeaderboardScores();
		
		SharedData.Unload();
		
		if(Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.MENU){
			
			SharedData.SetActiveUI(m_notLoggedIn, false);
		
			SharedData.SetActiveUI(m_root, false);
			Core.GameManager.ObjectManager.Menu.DesiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
			Core.GameManager.ObjectManager.TopBar.ShowTopBar();
		}
		else{
			
			SharedData.SetLoading();
			Core.StatManager.SetState(StatManager.ELocalStateManager.TRANS_TO_MENU);
			SharedData.LoadLevel(Application.loadedLevelName);
		}
		
	}
	
    /// <summary>
    /// Records the board, sends an analytics event and highlights its plank. The device board is
    /// filled at once; the buddies and global boards start a fetch with the given time when logged
    /// in, or else show the not-logged-in panel and reset all rows while the planks keep their
    /// previous colours. Each call ends by raising m_settingLeaderboard.
    /// </summary>
    private void SetSelection(ELeaderboard InLeaderboard, ETime InTime){
        
        // The weekly/all-time toggle is shown only for the two online boards.
        SharedData.SetActiveUI(m_weeklyToggle, InLeaderboard != ELeaderboard.LOCAL);

		m_leaderboard = InLeaderboard;
		
		bool isLoggedIn = Core.AnimalJamManager.IsLoggedIn;
		
		switch( m_leaderboard ){
			
		case ELeaderboard.LOCAL:
			Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.LEADERBOARD, "device" );
			
			m_devicePlank.color = m_tabHighlightColor;
			m_buddiesPlank.color = m_tabBaseColor;
			m_animaljamPlank.color = m_tabBaseColor;
			
			SetLocal();
			
			SharedData.SetActiveUI( m_notLoggedIn, false );
			
			break;
		case ELeaderboard.BUDDIES:
			Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.LEADERBOARD, "buddies" );
			if( isLoggedIn ){
				m_devicePlank.color = m_tabBaseColor;
				m_buddiesPlank.color = m_tabHighlightColor;
				m_animaljamPlank.color = m_tabBaseColor;
				
				Core.AnimalJamManager.GetBuddies(InTime);
			}else{
			
				SharedData.SetActiveUI(m_notLoggedIn, true);
				
				for ( int f = 0; f < m_leaderboardFriends.Count; f++ ) {
					
					m_leaderboardFriends[f].ResetPlayer();
				}
			}

			break;
		case ELeaderboard.AJ:
			Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.LEADERBOARD, "animaljam" );
			if( isLoggedIn ){
				m_devicePlank.color = m_tabBaseColor;
				m_buddiesPlank.color = m_tabBaseColor;
				m_animaljamPlank.color = m_tabHighlightColor;
				
				Core.AnimalJamManager.GetLeaderboard(InTime);
			}else{
		
				SharedData.SetActiveUI(m_notLoggedIn, true);
				
				for ( int f = 0; f < m_leaderboardFriends.Count; f++ ) {
					
					m_leaderboardFriends[f].ResetPlayer();
				}
			}

			break;
		}
		
        // if on local, reset the time to all time
        if(InLeaderboard == ELeaderboard.LOCAL && (m_desiredLeaderboardTime != ETime.ALLTIME && m_currentLeaderboardTime != ETime.ALLTIME)){
            BtnClicked_AllTimeTab();
        }

		Debug.Log("Leaderboard set to: " + m_leaderboard.ToString());

		m_settingLeaderboard = true;
	}
	
	public void BtnClicked_Local() {
		if( KeyboardOnScreen() ){
			return;
		}

        SetSelection(ELeaderboard.LOCAL, ETime.ALLTIME);
	}	
	
	public void BtnClicked_Buddies() {
		if( KeyboardOnScreen() ){
			return;
		}

		// Keeps the time tab currently shown when switching to buddies.
		SetSelection(ELeaderboard.BUDDIES, m_currentLeaderboardTime);
	}
	
	public void BtnClicked_AJ() {
		if( KeyboardOnScreen() ){
			return;
		}
	
		SetSelection(ELeaderboard.AJ, m_currentLeaderboardTime);
	}
	
	/// <summary>
	/// The buttons that call this ignore taps while the on-screen keyboard is visible.
	/// </summary>
	bool KeyboardOnScreen(){
		return TouchScreenKeyboard.visible;
	}
	
	public void BtnClicked_BackNotLoggedIn() {
		
		SharedData.SetActiveUI(m_notLoggedIn, false);
		
        SetSelection(ELeaderboard.LOCAL, ETime.ALLTIME);
	}
	
	public void BtnClicked_Options() {
		if(KeyboardOnScreen()){
			return;
		}
		
		// Opens the top bar's options panel and falls back to the device board behind it.
		SharedData.SetActiveUI( Core.GameManager.ObjectManager.TopBar.m_options, true );
		
		SharedData.SetActiveUI(m_notLoggedIn, false);
		
        SetSelection(ELeaderboard.LOCAL, ETime.ALLTIME);
	}
    
	/// <summary>
	/// Plays the highlighted tab's button tween forward and the other two in reverse; the highlight
	/// is read back from plank colours, so if no plank has the highlight colour no tween is played.
	/// </summary>
	void SetTweens() {

		if( m_devicePlank.color == m_tabHighlightColor ){
			SharedData.PlayTween(m_deviceBtnTween, true);
			SharedData.PlayTween(m_buddiesBtnTween, false);
			SharedData.PlayTween(m_ajBtnTween, false);
		}else if( m_buddiesPlank.color == m_tabHighlightColor ){
			SharedData.PlayTween(m_buddiesBtnTween, true);
			SharedData.PlayTween(m_deviceBtnTween, false);
			SharedData.PlayTween(m_ajBtnTween, false);
		}else if( m_animaljamPlank.color == m_tabHighlightColor ){
			SharedData.PlayTween(m_ajBtnTween, true);
			SharedData.PlayTween(m_deviceBtnTween, false);
			SharedData.PlayTween(m_buddiesBtnTween, false);
		}
	}
	
	/// <summary>
	/// Copies one device entry into the friend fields and shows the details popup; the two
	/// overloads below do the same for buddies and global players.
	/// </summary>
	public void ShowFriend( StatManager.LocalLeaderboardPlayer InLocalPlayer ){
		
		m_friendName = InLocalPlayer.m_name;
		m_friendScore = InLocalPlayer.m_score;
		m_friendRevives = InLocalPlayer.m_revives;
		m_friendFans = InLocalPlayer.m_fans;
		m_friendSprings = InLocalPlayer.m_springs;
		m_friendTrampolines = InLocalPlayer.m_trampolines;
		m_friendCannons = InLocalPlayer.m_cannons;
		m_friendRockets = InLocalPlayer.m_rockets;
		m_friendJetpacks = InLocalPlayer.m_jetpacks;
		m_friendMagnets = InLocalPlayer.m_magnets;

		m_friendShields = InLocalPlayer.m_shields;
		m_friendJetpackPickups = InLocalPlayer.m_jetpacksPickup;
		m_friendMagnetPickups = InLocalPlayer.m_magnetsPickup;
		m_friendShieldPickups = InLocalPlayer.m_shieldsPickup;
		
		FormatFriendDisplay();
	}
	
	public void ShowFriend( AnimalJamManager.AJBuddy InAJBuddy ){

		m_friendName = InAJBuddy.m_name;
		m_friendScore = InAJBuddy.m_score;
		m_friendRevives = InAJBuddy.m_revives;
		m_friendFans = InAJBuddy.m_fans;
		m_friendSprings = InAJBuddy.m_springs;
		m_friendTrampolines = InAJBuddy.m_trampolines;
		m_friendCannons = InAJBuddy.m_cannons;
		m_friendRockets = InAJBuddy.m_rockets;
		m_friendJetpacks = InAJBuddy.m_jetpacks;
		m_friendMagnets = InAJBuddy.m_magnets;
		m_friendShields = InAJBuddy.m_shields;

		m_friendJetpackPickups = InAJBuddy.m_jetpackPickups;
		m_friendMagnetPickups = InAJBuddy.m_magnetPickups;
		m_friendShieldPickups = InAJBuddy.m_shieldPickups;

		FormatFriendDisplay();
	}
	
	public void ShowFriend( AnimalJamManager.AJPlayer InAJPlayer ){
		
		m_friendName = InAJPlayer.m_name;
		m_friendScore = InAJPlayer.m_score;
		m_friendRevives = InAJPlayer.m_revives;
		m_friendFans = InAJPlayer.m_fans;
		m_friendSprings = InAJPlayer.m_springs;
		m_friendTrampolines = InAJPlayer.m_trampolines;
		m_friendCannons = InAJPlayer.m_cannons;
		m_friendRockets = InAJPlayer.m_rockets;
		m_friendJetpacks = InAJPlayer.m_jetpacks;
		m_friendMagnets = InAJPlayer.m_magnets;
		m_friendShields = InAJPlayer.m_shields;
		
		m_friendJetpackPickups = InAJPlayer.m_jetpackPickups;
		m_friendMagnetPickups = InAJPlayer.m_magnetPickups;
		m_friendShieldPickups = InAJPlayer.m_shieldPickups;
		
		FormatFriendDisplay();
	}
	
	void FormatFriendDisplay() {
		m_friendDetails.m_labelName.text =	             m_friendName;
		m_friendDetails.m_labelScore.text =	             SharedData.FormatNumber( m_friendScore );
		m_friendDetails.m_labelRevives.text =	         SharedData.FormatNumber( m_friendRevives );
		m_friendDetails.m_labelFanAmount.text =	         SharedData.FormatNumber( m_friendFans );
		m_friendDetails.m_labelSpringAmount.text =	     SharedData.FormatNumber( m_friendSprings );
		m_friendDetails.m_labelTrampolineAmount.text =	 SharedData.FormatNumber( m_friendTrampolines );
		m_friendDetails.m_labelCannonAmount.text =	     SharedData.FormatNumber( m_friendCannons );
		m_friendDetails.m_labelRocketAmount.text =	     SharedData.FormatNumber( m_friendRockets );
		// Powerup amounts show pickup counts, not usage.
		m_friendDetails.m_labelMagnetAmount.text =	     SharedData.FormatNumber( m_friendMagnetPickups );
		m_friendDetails.m_labelJetpackAmount.text =	     SharedData.FormatNumber( m_friendJetpackPickups );
		m_friendDetails.m_labelShieldAmount.text =	     SharedData.FormatNumber( m_friendShieldPickups );
		
		//	details
		
		SharedData.SetActiveUI( m_friendDetails.m_details, true );
		// Powerup icons are shown when the usage count is above zero, while the numbers above show
		// pickups.
		SharedData.SetActiveUI( m_friendDetails.m_jetpack, ( m_friendJetpacks > 0 ) ? true : false );
		SharedData.SetActiveUI( m_friendDetails.m_magnet, ( m_friendMagnets > 0 ) ? true : false );
		SharedData.SetActiveUI( m_friendDetails.m_shield, ( m_friendShields > 0 ) ? true : false );
	}
	
    public void BtnClicked_WeeklyTab(){

        if(KeyboardOnScreen()){
            return;
        }

        // Storing the wanted tab first lets Heartbeat repaint the tabs on its next leaderboard
        // frame.
        m_desiredLeaderboardTime = ETime.WEEKLY;
        SetSelection(m_leaderboard, ETime.WEEKLY);
    }

    /// <summary>
    /// Cleared in Heartbeat whenever the leaderboard isn't shown, so the device board is reselected
    /// on each new visit.
    /// </summary>
    private bool m_localLeaderboardSet = false;
    public void BtnClicked_AllTimeTab(){

        if(KeyboardOnScreen()){
            return;
        }

        m_desiredLeaderboardTime = ETime.ALLTIME;
        SetSelection(m_leaderboard, ETime.ALLTIME);
    }

    
    public void BtnClicked_ModeBack(){

        if(KeyboardOnScreen()){
            return;
        }

        // A mode change changes which local scores apply, so the device board is refilled at once;
        // online boards are left as they are.
        Core.GameManager.ObjectManager.Menu.BtnClicked_ModePrev();

        // if showing local leaderboard, refresh it
        if(m_leaderboard == ELeaderboard.LOCAL){
            SetLocal();
        }
    }

    
    public void BtnClicked_ModeNext(){
        
        if(KeyboardOnScreen()){
            return;
        }

        Core.GameManager.ObjectManager.Menu.BtnClicked_ModeNext();
        
        // if showing local leaderboard, refresh it
        if(m_leaderboard == ELeaderboard.LOCAL){
            SetLocal();
        }
    }


	#endregion
    
}
