// The start: the UI screens of the "Game" scene (NGUI 2.x widgets under a "UI Root"), with the
// references that must point at one particular object. Every other widget reference gets a
// placeholder in GameScene's placeholder pass.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScene
{
	#region Variables
	private static UI_Btn_Rankings_Pat m_rankingsButton;
	private static UI_Btn_Menu_pat m_resultsMenuButton;
	#endregion

	#region UI
	/// <summary>
	/// The top bar (with the options panel, the tutorial and the popups), the menu and shop, the
	/// in-run HUD, the toast, the results with the summary and the unlocked items, the education
	/// and splash screens.
	/// </summary>
	private static void BuildUI(ObjectManager InObjects)
	{
		Transform uiRoot = NewRoot("UI Root").transform;

		InObjects.TopBar = BuildTopBar(uiRoot);
		InObjects.Menu = BuildMenu(uiRoot);
		InObjects.HUD = BuildHud(uiRoot);
		InObjects.Toast = BuildToast(uiRoot);
		InObjects.Results = BuildResults(uiRoot, InObjects.TopBar);

		// The rankings button and the results' menu button share the background slide, and the
		// menu button turns the rankings button's message back on.
		m_rankingsButton.m_tweenBG = m_resultsMenuButton.m_tweenBG;
		m_resultsMenuButton.m_pScript = m_rankingsButton.m_pScript;

		InObjects.Education = NewChild<UI_Education>("Education", uiRoot);
		InObjects.Splash = NewChild<UI_Splash>("Splash", uiRoot);
	}

	/// <summary>
	/// The top bar: gems and height labels, the in-game corners, the mode banners, the options
	/// panel (UI_Options, closed) and the tutorial (UI_Tutorial, closed), and the popups (closed).
	/// </summary>
	private static UI_TopBar BuildTopBar(Transform InParent)
	{
		GameObject topBarGO = NewChild("TopBar", InParent);
		UI_TopBar topBar = topBarGO.AddComponent<UI_TopBar>();
		Transform t = topBarGO.transform;

		// One icon per game mode, in UI_Menu.EModeType order.
		topBar.m_modeIcons_heightReplace = new List<string> { "icn_height", "icn_height", "icn_height", "icn_height", "icn_height_extreme" };
		topBar.m_modeIcons_gemReplace = new List<string> { "icn_gem", "icn_gem", "icn_gem_timer", "icn_timer", "icn_gem" };

		topBar.m_labelGems = NewChild<UILabel>("m_labelGems", t);

		GameObject hudTL = NewChild("m_inGameHUD_TL", t);
		GameObject hudTR = NewChild("m_inGameHUD_TR", t);
		topBar.m_inGameHUD_TL = hudTL;
		topBar.m_inGameHUD_TR = hudTR;
		topBar.m_labelHeight = NewChild<UILabel>("m_labelHeight", hudTL.transform);
		topBar.m_modeIconL = NewChild<UISprite>("m_modeIconL", hudTL.transform);
		topBar.m_labelGems2 = NewChild<UILabel>("m_labelGems2", hudTR.transform);
		topBar.m_modeIconR = NewChild<UISprite>("m_modeIconR", hudTR.transform);

		GameObject magnet = NewChild("m_equippedMagnet", hudTR.transform);
		magnet.SetActive(false);
		topBar.m_equippedMagnet = magnet;
		topBar.m_magnetTimer = NewChild<UILabel>("m_magnetTimer", magnet.transform);
		topBar.m_magFX = NewChild("m_magFX", magnet.transform);
		GameObject shield = NewChild("m_equippedShield", hudTR.transform);
		shield.SetActive(false);
		topBar.m_equippedShield = shield;
		topBar.m_shieldTimer = NewChild<UILabel>("m_shieldTimer", shield.transform);
		topBar.m_shieldFX = NewChild("m_shieldFX", shield.transform);

		GameObject modeStart = NewChild("m_modeStart", t);
		modeStart.SetActive(false);
		topBar.m_modeStart = modeStart;
		modeStart.AddComponent<BannerTimer>().m_seconds = 2f;
		topBar.m_modeStartSprite = NewChild<UISprite>("m_modeStartSprite", modeStart.transform);
		topBar.m_locModeStartName = NewLocalize("m_locModeStartName", modeStart.transform);
		GameObject modeEnd = NewChild("m_modeEnd", t);
		modeEnd.SetActive(false);
		topBar.m_modeEnd = modeEnd;
		modeEnd.AddComponent<BannerTimer>().m_seconds = 2f;
		topBar.m_locModeFinished = NewLocalize("m_locModeFinished", modeEnd.transform);

		// Popups, closed until the game opens them.
		GameObject popupLogin = NewPopup("m_popupLogin", t);
		topBar.m_popupLogin = popupLogin;
		topBar.m_animalJamName = NewInput("m_animalJamName", popupLogin.transform, false);
		topBar.m_animalJamPassword = NewInput("m_animalJamPassword", popupLogin.transform, true);
		GameObject popupError = NewPopup("m_popupError", t);
		topBar.m_popupError = popupError;
		topBar.m_locErrorTitle = NewLocalize("m_locErrorTitle", popupError.transform);
		topBar.m_locError = NewLocalize("m_locError", popupError.transform);
		GameObject popupTalking = NewPopup("m_popupTalking", t);
		topBar.m_popupTalking = popupTalking;
		topBar.m_locTalking = NewLocalize("m_locTalking", popupTalking.transform);
		GameObject popupGemsTransfer = NewPopup("m_popupGemsTransfer", t);
		topBar.m_popupGemsTransfer = popupGemsTransfer;
		topBar.m_gemTransferAmount = NewChild<UILabel>("m_gemTransferAmount", popupGemsTransfer.transform);
		GameObject popupGemsTransfering = NewPopup("m_popupGemsTranfering", t);
		topBar.m_popupGemsTranfering = popupGemsTransfering;
		topBar.m_gemTransferingAmount = NewChild<UILabel>("m_gemTransferingAmount", popupGemsTransfering.transform);
		topBar.m_popupGemsNotEnough = NewPopup("m_popupGemsNotEnough", t);
		topBar.m_popupJoeyUnlocked = NewPopup("m_popupJoeyUnlocked", t);
		topBar.m_popupJoeyTransferred = NewPopup("m_popupJoeyTransferred", t);
		topBar.m_popupJoeyTransferredAccount = NewPopup("m_popupJoeyTransferredAccount", t);
		topBar.m_popupJoeyTransferredDevice = NewPopup("m_popupJoeyTransferredDevice", t);
		topBar.m_popupJoeyRequirement = NewPopup("m_popupJoeyRequirement", t);
		topBar.m_popupNewsletter = NewPopup("m_popupNewsletter", t);

		// The options panel (closed): it pauses the game while open.
		GameObject optionsGO = NewChild("m_options", t);
		optionsGO.SetActive(false);
		topBar.m_options = optionsGO;
		UI_Options options = optionsGO.AddComponent<UI_Options>();
		options.m_tween = NewTween<TweenPosition>("m_tween", optionsGO.transform, null);
		options.m_tween.duration = 0.3f;
		options.m_sliderMusic = NewChild<UISlider>("m_sliderMusic", optionsGO.transform);
		options.m_sliderSfx = NewChild<UISlider>("m_sliderSfx", optionsGO.transform);
		GameObject loggedIn = NewChild("m_loggedIn", optionsGO.transform);
		options.m_loggedIn = loggedIn;
		topBar.m_loggedInName = NewChild<UILabel>("m_loggedInName", loggedIn.transform);
		options.m_loggedOut = NewChild("m_loggedOut", optionsGO.transform);
		options.m_exitAJJump = NewChild("m_exitAJJump", optionsGO.transform);

		// The bars that slide in and out (menu corners, in-game corners, the menu bar, the gear).
		topBar.m_menuBar = NewTween<TweenPosition>("m_menuBar", t, null);
		topBar.m_optionsBtn = NewTween<TweenPosition>("m_optionsBtn", t, null);
		topBar.m_TR_Menu = NewTween<TweenPosition>("m_TR_Menu", t, null);
		topBar.m_TL_Menu = NewTween<TweenPosition>("m_TL_Menu", t, null);
		topBar.m_TR_InGame = NewTween<TweenPosition>("m_TR_InGame", hudTR.transform, null);
		topBar.m_TL_InGame = NewTween<TweenPosition>("m_TL_InGame", hudTL.transform, null);

		// The worn-powerup badges bounce when tapped.
		AddBounce(magnet);
		AddBounce(shield);

		// Popups open with a tween that restarts each time they show.
		NewChild<UITweenScReset>("Open", popupLogin.transform);
		NewChild<UITweenPosReset>("Open", popupError.transform);
		NewChild<UITweenAReset>("Open", popupTalking.transform);
		NewChild<UITweenCoReset>("Open", popupGemsTransfer.transform);
		NewChild<UITweenRotReset>("Open", topBar.m_popupJoeyUnlocked.transform);

		topBar.m_tutorial = BuildTutorial(t);

		// The close buttons: each tells the top bar (the simple popups tell nothing) and hides its
		// popup. Press them by path, e.g. "press m_popupError/Btn_Close.OnClick".
		NewCloseButton(popupError, topBarGO, "BtnClicked_CloseError");
		NewCloseButton(popupLogin, topBarGO, "BtnClicked_LoginClose");
		NewCloseButton(topBar.m_tutorial, topBarGO, "BtnClicked_TutorialClose");
		NewCloseButton(topBar.m_popupJoeyUnlocked, topBarGO, "BtnClicked_JoeyUnlocked_Closed");
		NewCloseButton(topBar.m_popupJoeyTransferred, topBarGO, "BtnClicked_JoeyTransfered_Closed");
		NewCloseButton(topBar.m_popupJoeyTransferredAccount, topBarGO, "BtnClicked_JoeyTransfered_Closed");
		NewCloseButton(popupGemsTransfer, null, null);
		NewCloseButton(topBar.m_popupGemsNotEnough, null, null);
		NewCloseButton(topBar.m_popupJoeyRequirement, null, null);
		NewCloseButton(topBar.m_popupNewsletter, null, null);
		return topBar;
	}

	/// <summary>
	/// The three-page tutorial (closed); its page tweens report to it.
	/// </summary>
	private static GameObject BuildTutorial(Transform InParent)
	{
		GameObject tutorialGO = NewChild("m_tutorial", InParent);
		tutorialGO.SetActive(false);
		UI_Tutorial tutorial = tutorialGO.AddComponent<UI_Tutorial>();
		Transform t = tutorialGO.transform;
		tutorial.m_rDist = new Vector3(640f, 0f, 0f);
		tutorial.m_lDist = new Vector3(-640f, 0f, 0f);
		tutorial.m_zero = Vector3.zero;
		tutorial.m_tweenDuration = 0.3f;
		tutorial.m_enabledColor = Color.white;
		tutorial.m_disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		tutorial.m_page1 = NewChild("m_page1", t);
		tutorial.m_page2 = NewChild("m_page2", t);
		tutorial.m_page3 = NewChild("m_page3", t);
		tutorial.m_page2.SetActive(false);
		tutorial.m_page3.SetActive(false);
		tutorial.m_tweenpg1 = NewTween<TweenPosition>("m_tweenpg1", tutorial.m_page1.transform, tutorialGO);
		tutorial.m_tweenpg2 = NewTween<TweenPosition>("m_tweenpg2", tutorial.m_page2.transform, tutorialGO);
		tutorial.m_tweenpg3 = NewTween<TweenPosition>("m_tweenpg3", tutorial.m_page3.transform, tutorialGO);
		return tutorialGO;
	}

	/// <summary>
	/// The menu and shop: the mode select, the shop selections with their grids and category
	/// buttons, the colour pickers (each a draggable panel holding a grid that centres on its
	/// swatches), the item details and the name input. Tiles and swatches are made by the menu
	/// from the prefab templates.
	/// </summary>
	private static UI_Menu BuildMenu(Transform InParent)
	{
		GameObject menuGO = NewChild("Menu", InParent);
		UI_Menu menu = menuGO.AddComponent<UI_Menu>();
		GameObject root = NewChild("m_root", menuGO.transform);
		menu.m_root = root;
		Transform r = root.transform;

		// The worn accessories are run-time state: nothing is worn until Equip finds a saved one.
		// (The serializer's defaults would otherwise give the ShopData fields empty items.)
		menu.m_accessoryHeadShopData = null;
		menu.m_accessoryBodyShopData = null;
		menu.m_accessoryFeetShopData = null;

		menu.m_nonePrefab = m_nonePrefab;
		menu.m_prefabPurchaseable = m_purchaseablePrefab;
		menu.m_prefabColorPicker = m_colorPickerPrefab;

		// Modes, in UI_Menu.EModeType order.
		menu.m_modeSelect.m_modes = new List<UI_Menu.ModeSelect.Modes>
		{
			NewMode(UI_Menu.EModeType.JUMP, "mode_jump", "icn_mode_jump"),
			NewMode(UI_Menu.EModeType.SURVIVOR, "mode_survivor", "icn_mode_survivor"),
			NewMode(UI_Menu.EModeType.GEMS, "mode_gems", "icn_mode_gems"),
			NewMode(UI_Menu.EModeType.SPEED, "mode_speed", "icn_mode_speed"),
			NewMode(UI_Menu.EModeType.EXTREME, "mode_extreme", "icn_mode_extreme"),
		};
		GameObject modeSelect = NewChild("m_modeSelect", r);
		menu.m_modeSelect.m_modeNameLoc = NewLocalize("m_modeNameLoc", modeSelect.transform);
		menu.m_modeSelect.m_modeNameLocPreview = NewLocalize("m_modeNameLocPreview", modeSelect.transform);
		menu.m_modeSelect.m_modeDescLoc = NewLocalize("m_modeDescLoc", modeSelect.transform);
		menu.m_modeSelect.m_modeSprite = NewChild<UISprite>("m_modeSprite", modeSelect.transform);
		menu.m_modeSelect.m_modeSprite2 = NewChild<UISprite>("m_modeSprite2", modeSelect.transform);

		menu.m_inputName = NewInput("m_inputName", r, false);
		menu.m_inputName.eventReceiver = menuGO;
		menu.m_inputName.functionName = "OnSubmit_NameChange";

		// The shop: the main selection, then one selection per category and item kind, each
		// with its category buttons and grid.
		menu.m_selectionMain = NewChild("m_selectionMain", r);
		NewCategoryButton("Btn_Avatar", menu.m_selectionMain.transform, DataHolder_Shop.EShopCategory.AVATAR);
		NewCategoryButton("Btn_Clothing", menu.m_selectionMain.transform, DataHolder_Shop.EShopCategory.CLOTHING);
		NewCategoryButton("Btn_Powerups", menu.m_selectionMain.transform, DataHolder_Shop.EShopCategory.POWERUPS);
		NewCategoryButton("Btn_Leaderboards", menu.m_selectionMain.transform, DataHolder_Shop.EShopCategory.LEADERBOARDS);

		menu.m_selectionAvatar = NewChild("m_selectionAvatar", r);
		NewCustomizeButton("Btn_Color", menu.m_selectionAvatar.transform, DataHolder_Shop.EShopCustomize.COLOR);
		NewCustomizeButton("Btn_Pattern", menu.m_selectionAvatar.transform, DataHolder_Shop.EShopCustomize.PATTERN);
		NewCustomizeButton("Btn_Eyes", menu.m_selectionAvatar.transform, DataHolder_Shop.EShopCustomize.EYES);
		menu.m_selectionPatterns = NewChild("m_selectionPatterns", r);
		menu.m_gridPattern = NewGrid("m_gridPattern", menu.m_selectionPatterns.transform);
		menu.m_selectionEyes = NewChild("m_selectionEyes", r);
		menu.m_gridEyes = NewGrid("m_gridEyes", menu.m_selectionEyes.transform);

		menu.m_selectionClothing = NewChild("m_selectionClothing", r);
		NewClothingButton("Btn_Head", menu.m_selectionClothing.transform, AnimalAccessoryAttachPoint.Head);
		NewClothingButton("Btn_Body", menu.m_selectionClothing.transform, AnimalAccessoryAttachPoint.Back);
		NewClothingButton("Btn_Feet", menu.m_selectionClothing.transform, AnimalAccessoryAttachPoint.Feet);
		menu.m_selectionClothingHead = NewChild("m_selectionClothingHead", r);
		menu.m_gridClothingHead = NewGrid("m_gridClothingHead", menu.m_selectionClothingHead.transform);
		menu.m_selectionClothingBody = NewChild("m_selectionClothingBody", r);
		menu.m_gridClothingBody = NewGrid("m_gridClothingBody", menu.m_selectionClothingBody.transform);
		menu.m_selectionClothingFeet = NewChild("m_selectionClothingFeet", r);
		menu.m_gridClothingFeet = NewGrid("m_gridClothingFeet", menu.m_selectionClothingFeet.transform);

		menu.m_selectionPowerups = NewChild("m_selectionPowerups", r);
		NewPowerupButton("Btn_Boost", menu.m_selectionPowerups.transform, DataHolder_Shop.EPowerupType.JETPACK);
		NewPowerupButton("Btn_Magnet", menu.m_selectionPowerups.transform, DataHolder_Shop.EPowerupType.MAGNET);
		NewPowerupButton("Btn_Shield", menu.m_selectionPowerups.transform, DataHolder_Shop.EPowerupType.SHIELD);
		menu.m_selectionPowerupBoost = NewChild("m_selectionPowerupBoost", r);
		menu.m_gridPowerupBoost = NewGrid("m_gridPowerupBoost", menu.m_selectionPowerupBoost.transform);
		menu.m_selectionPowerupMagnet = NewChild("m_selectionPowerupMagnet", r);
		menu.m_gridPowerupMagnet = NewGrid("m_gridPowerupMagnet", menu.m_selectionPowerupMagnet.transform);
		menu.m_selectionPowerupShield = NewChild("m_selectionPowerupShield", r);
		menu.m_gridPowerupShield = NewGrid("m_gridPowerupShield", menu.m_selectionPowerupShield.transform);

		// Colour pickers: left (main colours) and right (secondary colours) columns.
		GameObject pickerL = NewChild("m_colorPickerGameObjectL", r);
		GameObject pickerR = NewChild("m_colorPickerGameObjectR", r);
		menu.m_colorPickerGameObjectL = pickerL;
		menu.m_colorPickerGameObjectR = pickerR;
		menu.m_avatarColorPanelL = NewColorPicker("m_avatarColorPanelL", "m_avatarColorPickerGridL", pickerL.transform, 0, out menu.m_avatarColorPickerGridL, out menu.m_uiAvatarCenterOnChildL);
		menu.m_avatarColorPanelR = NewColorPicker("m_avatarColorPanelR", "m_avatarColorPickerGridR", pickerR.transform, 1, out menu.m_avatarColorPickerGridR, out menu.m_uiAvatarCenterOnChildR);
		menu.m_patternColorPanelL = NewColorPicker("m_patternColorPanelL", "m_patternColorPickerGridL", pickerR.transform, 0, out menu.m_patternColorPickerGridL, out menu.m_uiPatternCenterOnChildL);
		menu.m_eyeColorPanelL = NewColorPicker("m_eyeColorPanelL", "m_eyeColorPickerGridL", pickerR.transform, 0, out menu.m_eyeColorPickerGridL, out menu.m_uiEyeCenterOnChildL);
		menu.m_accessoryHeadColorPanelL = NewColorPicker("m_accessoryHeadColorPanelL", "m_accessoryHeadColorPickerGridL", pickerL.transform, 0, out menu.m_accessoryHeadColorPickerGridL, out menu.m_uiAccessoryHeadCenterOnChildL);
		menu.m_accessoryHeadColorPanelR = NewColorPicker("m_accessoryHeadColorPanelR", "m_accessoryHeadColorPickerGridR", pickerR.transform, 1, out menu.m_accessoryHeadColorPickerGridR, out menu.m_uiAccessoryHeadCenterOnChildR);
		menu.m_accessoryBodyColorPanelL = NewColorPicker("m_accessoryBodyColorPanelL", "m_accessoryBodyColorPickerGridL", pickerL.transform, 0, out menu.m_accessoryBodyColorPickerGridL, out menu.m_uiAccessoryBodyCenterOnChildL);
		menu.m_accessoryBodyColorPanelR = NewColorPicker("m_accessoryBodyColorPanelR", "m_accessoryBodyColorPickerGridR", pickerR.transform, 1, out menu.m_accessoryBodyColorPickerGridR, out menu.m_uiAccessoryBodyCenterOnChildR);
		menu.m_accessoryFeetColorPanelL = NewColorPicker("m_accessoryFeetColorPanelL", "m_accessoryFeetColorPickerGridL", pickerL.transform, 0, out menu.m_accessoryFeetColorPickerGridL, out menu.m_uiAccessoryFeetCenterOnChildL);
		menu.m_accessoryFeetColorPanelR = NewColorPicker("m_accessoryFeetColorPanelR", "m_accessoryFeetColorPickerGridR", pickerR.transform, 1, out menu.m_accessoryFeetColorPickerGridR, out menu.m_uiAccessoryFeetCenterOnChildR);

		// Item details: the name and the description (the label its localizer writes).
		GameObject details = NewChild("m_itemDetails", r);
		menu.m_itemDetails = details;
		menu.m_itemName = NewLocalize("m_itemName", details.transform);
		menu.m_itemDescription = NewLocalize("m_itemDescription", details.transform);
		menu.m_itemDescriptionLabel = menu.m_itemDescription.GetComponent<UILabel>();

		menu.m_buttonPlay = NewChild("m_buttonPlay", r);
		menu.m_buttonPlay.AddComponent<UI_ButtonSound>();
		UIButtonMessage playMessage = menu.m_buttonPlay.AddComponent<UIButtonMessage>();
		playMessage.target = menuGO;
		playMessage.functionName = "BtnClicked_Play";

		// The camera button: it turns, then asks the menu for the photo.
		UI_Button_Click_Pat photoButton = NewChild<UI_Button_Click_Pat>("Btn_Screenshot", r);
		photoButton.m_targetGO = menuGO;
		photoButton.m_functionName = "BtnClicked_Screenshot";
		photoButton.m_tweenTime = 0.3f;
		photoButton.m_thisbuttondelay = 0.1f;
		photoButton.m_rotTween = NewTween<TweenRotation>("m_rotTween", photoButton.transform, menuGO);

		// The flash, shown by the camera button: it fades, then hides itself.
		GameObject flash = NewChild("m_screenshotFlash", r);
		flash.SetActive(false);
		UIScreenShot_Pat flashPat = flash.AddComponent<UIScreenShot_Pat>();
		flashPat.m_duration = 0.5f;
		flashPat.m_screenshotGO = flash;
		flashPat.m_tweenAlpha = NewTween<TweenAlpha>("m_tweenAlpha", flash.transform, flash);
		photoButton.gameObject.AddComponent<UIButtonActivate>().target = flash;

		// The debug buttons (gems, unlock all, delete save) behind a button that folds them away.
		GameObject debugButtons = NewChild("m_debugButtons", r);
		GameObject debugClose = NewChild("Btn_DebugClose", r);
		UIDebug_pat debugPat = debugClose.AddComponent<UIDebug_pat>();
		debugPat.m_buttonsObject = debugButtons;
		debugPat.m_closeButton = debugClose;
		debugPat.m_rotTween = NewTween<TweenRotation>("m_rotTween", debugClose.transform, debugClose);

		// The rankings button: its background slide is the one the results' menu button plays.
		UI_Btn_Rankings_Pat rankings = NewChild<UI_Btn_Rankings_Pat>("Btn_Rankings", r);
		m_rankingsButton = rankings;
		rankings.m_pScript = rankings.gameObject.AddComponent<UIButtonMessage>();
		menu.m_buttonBack = NewChild("m_buttonBack", r);
		menu.m_gameCircle = NewChild("m_gameCircle", r);
		menu.m_gameCircle.SetActive(false);
		return menu;
	}

	/// <summary>
	/// The in-run HUD: its root (shown in GAMEPLAY) and the revive offer.
	/// </summary>
	private static UI_Hud BuildHud(Transform InParent)
	{
		GameObject hudGO = NewChild("Hud", InParent);
		UI_Hud hud = hudGO.AddComponent<UI_Hud>();
		GameObject root = NewChild("m_root", hudGO.transform);
		hud.m_root = root;
		GameObject revive = NewChild("m_revivePanel", root.transform);
		revive.SetActive(false);
		hud.m_revivePanel = revive;
		return hud;
	}

	/// <summary>
	/// The toast: its tween object (shown while a toast plays) holds the sprites and the text;
	/// the tween reports its end to the toast.
	/// </summary>
	private static UI_Toast BuildToast(Transform InParent)
	{
		GameObject toastGO = NewChild("Toast", InParent);
		UI_Toast toast = toastGO.AddComponent<UI_Toast>();
		toast.m_toastGO = toastGO;
		TweenPosition tween = NewTween<TweenPosition>("m_tween", toastGO.transform, toastGO);
		tween.gameObject.SetActive(false);
		tween.from = new Vector3(0f, 200f, 0f);
		tween.to = Vector3.zero;
		toast.m_tween = tween;
		toast.m_spriteL = NewChild<UISprite>("m_spriteL", tween.transform);
		toast.m_spriteR = NewChild<UISprite>("m_spriteR", tween.transform);
		toast.m_locKey = NewLocalize("m_locKey", tween.transform);
		return toast;
	}

	/// <summary>
	/// The results: leaderboard (rows from the row template), the summary (UI_Summary, its rows
	/// closed), the unlocked items (UI_Unlocked) and the friend details, with the results' menu
	/// button pattern.
	/// </summary>
	private static UI_Results BuildResults(Transform InParent, UI_TopBar InTopBar)
	{
		GameObject resultsGO = NewChild("Results", InParent);
		UI_Results results = resultsGO.AddComponent<UI_Results>();
		GameObject root = NewChild("m_root", resultsGO.transform);
		root.SetActive(false);
		results.m_root = root;
		Transform r = root.transform;

		results.m_tabHighlightColor = new Color(1f, 0.85f, 0.3f, 1f);
		results.m_tabBaseColor = Color.white;
		results.m_activeTabLabelColor = Color.white;
		results.m_notActiveTabLabelColor = new Color(0.6f, 0.6f, 0.6f, 1f);
		results.m_activeTabSpriteColor = Color.white;
		results.m_notActiveTabSpriteColor = new Color(0.6f, 0.6f, 0.6f, 1f);
		results.m_prefabLeaderboardFriend = m_leaderboardFriendPrefab;

		GameObject leaderboard = NewChild("m_leaderboardGO", r);
		results.m_leaderboardGO = leaderboard;
		results.m_leaderboardGrid = NewGrid("m_leaderboardGrid", leaderboard.transform);
		results.m_buttonReplay = NewChild("m_buttonReplay", leaderboard.transform);
		GameObject notLoggedIn = NewChild("m_notLoggedIn", leaderboard.transform);
		notLoggedIn.SetActive(false);
		results.m_notLoggedIn = notLoggedIn;

		// The details of a chosen row (closed until a row is tapped).
		GameObject details = NewChild("m_details", leaderboard.transform);
		details.SetActive(false);
		UI_Results.FriendDetails friendDetails = results.m_friendDetails;
		friendDetails.m_details = details;
		Transform d = details.transform;
		friendDetails.m_labelName = NewChild<UILabel>("m_labelName", d);
		friendDetails.m_labelScore = NewChild<UILabel>("m_labelScore", d);
		friendDetails.m_labelRevives = NewChild<UILabel>("m_labelRevives", d);
		friendDetails.m_labelFanAmount = NewChild<UILabel>("m_labelFanAmount", d);
		friendDetails.m_labelSpringAmount = NewChild<UILabel>("m_labelSpringAmount", d);
		friendDetails.m_labelTrampolineAmount = NewChild<UILabel>("m_labelTrampolineAmount", d);
		friendDetails.m_labelCannonAmount = NewChild<UILabel>("m_labelCannonAmount", d);
		friendDetails.m_labelRocketAmount = NewChild<UILabel>("m_labelRocketAmount", d);
		friendDetails.m_jetpack = NewChild("m_jetpack", d);
		friendDetails.m_labelJetpackAmount = NewChild<UILabel>("m_labelJetpackAmount", friendDetails.m_jetpack.transform);
		friendDetails.m_magnet = NewChild("m_magnet", d);
		friendDetails.m_labelMagnetAmount = NewChild<UILabel>("m_labelMagnetAmount", friendDetails.m_magnet.transform);
		friendDetails.m_shield = NewChild("m_shield", d);
		friendDetails.m_labelShieldAmount = NewChild<UILabel>("m_labelShieldAmount", friendDetails.m_shield.transform);

		// The menu button: its background tween tells the results to go to the menu.
		GameObject menuButton = NewChild("Btn_Menu", leaderboard.transform);
		UI_Btn_Menu_pat menuPat = menuButton.AddComponent<UI_Btn_Menu_pat>();
		m_resultsMenuButton = menuPat;
		menuPat.m_tweenBG = NewTween<TweenPosition>("m_tweenBG", menuButton.transform, resultsGO);
		menuPat.m_replayButton = results.m_buttonReplay;
		menuPat.m_T_menuEtween = InTopBar.m_TR_Menu;
		menuPat.m_TL_menuEtween = InTopBar.m_TL_Menu;
		UI_Results_Pat resultsPat = leaderboard.AddComponent<UI_Results_Pat>();
		resultsPat.m_buttonMenu = menuButton;
		UI_Rankings_HideOtherUI hideOther = leaderboard.AddComponent<UI_Rankings_HideOtherUI>();
		hideOther.m_tweenpos_TL = InTopBar.m_TL_Menu;
		hideOther.m_tweenpos_TR = InTopBar.m_TR_Menu;
		hideOther.m_tweenpos_InGame_TL = InTopBar.m_TL_InGame;
		UI_Tweens_Play_Pat playTweens = leaderboard.AddComponent<UI_Tweens_Play_Pat>();
		playTweens.m_tween1 = results.m_leaderboardGrid.gameObject.AddComponent<TweenPosition>();
		playTweens.m_tween1.enabled = false;

		// The summary: every row waits closed until its stage shows it.
		GameObject summaryGO = NewChild("m_summaryGO", r);
		summaryGO.SetActive(false);
		results.m_summaryGO = summaryGO;
		UI_Summary summary = summaryGO.AddComponent<UI_Summary>();
		results.Summary = summary;
		summary.m_tidyTweenTime = 0.3f;
		Transform s = summaryGO.transform;
		summary.m_height = NewClosedRow("m_height", s);
		summary.m_labelHeight = NewChild<UILabel>("m_labelHeight", summary.m_height.transform);
		summary.m_gameModeTime = NewClosedRow("m_gameModeTime", s);
		summary.m_labelTime = NewChild<UILabel>("m_labelTime", summary.m_gameModeTime.transform);
		summary.m_gameModeIcon = NewChild<UISprite>("m_gameModeIcon", summary.m_gameModeTime.transform);
		summary.m_gems = NewClosedRow("m_gems", s);
		summary.m_labelGems = NewChild<UILabel>("m_labelGems", summary.m_gems.transform);
		summary.m_labelGemsFade = NewChild<UILabel>("m_labelGemsFade", summary.m_gems.transform);
		summary.m_bonus = NewClosedRow("m_bonus", s);
		summary.m_bonusIcon = NewChild<UISprite>("m_bonusIcon", summary.m_bonus.transform);
		summary.m_labelBonusCount = NewChild<UILabel>("m_labelBonusCount", summary.m_bonus.transform);
		summary.m_labelBonusGems = NewChild<UILabel>("m_labelBonusGems", summary.m_bonus.transform);
		summary.m_totalscore = NewClosedRow("m_totalscore", s);
		summary.m_labelScore = NewChild<UILabel>("m_labelScore", summary.m_totalscore.transform);
		summary.m_buttonFinish = NewClosedRow("m_buttonFinish", s);
		summary.m_bonusFX = NewChild("m_bonusFX", s);

		// The unlocked items: the sequence of tweens reports back to the screen.
		GameObject unlocksGO = NewChild("m_unlocksGO", r);
		unlocksGO.SetActive(false);
		results.m_unlocksGO = unlocksGO;
		UI_Unlocked unlocked = unlocksGO.AddComponent<UI_Unlocked>();
		unlocked.m_posTween = NewTween<TweenPosition>("m_posTween", unlocksGO.transform, unlocksGO);
		unlocked.m_scaleTween = NewTween<TweenScale>("m_scaleTween", unlocksGO.transform, unlocksGO);
		unlocked.m_scaleTween.duration = 0.5f;
		unlocked.m_posTween.duration = 0.5f;
		unlocked.m_unlockedItemGO = NewChild("m_unlockedItemGO", unlocksGO.transform);
		unlocked.m_itemSprite = NewChild<UISprite>("m_itemSprite", unlocked.m_unlockedItemGO.transform);
		unlocked.m_itemLabelGO = NewChild("m_itemLabelGO", unlocksGO.transform);
		unlocked.m_itemLabel = NewLocalize("m_itemLabel", unlocked.m_itemLabelGO.transform);
		unlocked.m_titleLabelGO = NewChild("m_titleLabelGO", unlocksGO.transform);
		unlocked.m_titleLabel = NewLocalize("m_titleLabel", unlocked.m_titleLabelGO.transform);
		return results;
	}
	#endregion

	#region Widgets
	/// <summary>
	/// A label with a localizer on it (the localizer writes the label).
	/// </summary>
	private static UILocalize NewLocalize(string InName, Transform InParent)
	{
		GameObject go = NewChild(InName, InParent);
		go.AddComponent<UILabel>();
		return go.AddComponent<UILocalize>();
	}

	/// <summary>
	/// A text field with its label under it.
	/// </summary>
	private static UIInput NewInput(string InName, Transform InParent, bool InPassword)
	{
		GameObject go = NewChild(InName, InParent);
		UIInput input = go.AddComponent<UIInput>();
		input.label = NewChild<UILabel>("Label", go.transform);
		input.isPassword = InPassword;
		return input;
	}

	/// <summary>
	/// The bounce of a badge when tapped (its tween reports back to it). The tween plays in once
	/// when the badge first shows and rests at its end until a tap plays it back and forth.
	/// </summary>
	private static void AddBounce(GameObject InBadge)
	{
		UIEquipped_Hit_Pat bounce = InBadge.AddComponent<UIEquipped_Hit_Pat>();
		bounce.m_tween = NewTween<TweenPosition>("m_tween", InBadge.transform, InBadge);
		bounce.m_tween.enabled = true;
	}

	/// <summary>
	/// A popup's close button "Btn_Close": its message (when given) goes to InReceiver, then its
	/// activate part hides the popup.
	/// </summary>
	private static void NewCloseButton(GameObject InPopup, GameObject InReceiver, string InFunction)
	{
		GameObject button = NewChild("Btn_Close", InPopup.transform);
		if (InFunction != null)
		{
			UIButtonMessage message = button.AddComponent<UIButtonMessage>();
			message.target = InReceiver;
			message.functionName = InFunction;
		}
		UIButtonActivate activate = button.AddComponent<UIButtonActivate>();
		activate.target = InPopup;
		activate.state = false;
	}

	private static GameObject NewPopup(string InName, Transform InParent)
	{
		GameObject go = NewChild(InName, InParent);
		go.SetActive(false);
		return go;
	}

	private static GameObject NewClosedRow(string InName, Transform InParent)
	{
		GameObject go = NewChild(InName, InParent);
		go.SetActive(false);
		return go;
	}

	private static UIGrid NewGrid(string InName, Transform InParent)
	{
		UIGrid grid = NewChild<UIGrid>(InName, InParent);
		grid.sorted = true;
		return grid;
	}

	/// <summary>
	/// A tween that waits (disabled) until code plays it, reporting to InReceiver when given.
	/// </summary>
	private static T NewTween<T>(string InName, Transform InParent, GameObject InReceiver) where T : UITweener
	{
		T tween = NewChild<T>(InName, InParent);
		tween.enabled = false;
		tween.eventReceiver = InReceiver;
		return tween;
	}

	/// <summary>
	/// A colour picker: a draggable panel holding the swatch grid, on which the centring script
	/// sits (it walks its own children).
	/// </summary>
	private static GameObject NewColorPicker(string InPanelName, string InGridName, Transform InParent, int InColorSelectionID, out UIGrid OutGrid, out NGUI_CenterOnChild OutCenter)
	{
		GameObject panelGO = NewChild(InPanelName, InParent);
		panelGO.AddComponent<UIPanel>();
		UIDraggablePanel draggable = panelGO.AddComponent<UIDraggablePanel>();
		GameObject gridGO = NewChild(InGridName, panelGO.transform);
		OutGrid = gridGO.AddComponent<UIGrid>();
		OutCenter = gridGO.AddComponent<NGUI_CenterOnChild>();
		OutCenter.draggablePanel = draggable;
		OutCenter.parentForChildren = gridGO.transform;
		OutCenter.m_colorSelectionID = InColorSelectionID;
		return panelGO;
	}

	private static UI_Menu.ModeSelect.Modes NewMode(UI_Menu.EModeType InType, string InKey, string InSprite)
	{
		UI_Menu.ModeSelect.Modes mode = new UI_Menu.ModeSelect.Modes();
		mode.m_modeType = InType;
		mode.m_modeNameLocKey = InKey;
		mode.m_modeDescLocKey = InKey + "_desc";
		mode.m_modeSpriteName = InSprite;
		mode.m_modeFinishedLocKey = InKey + "_finished";
		return mode;
	}

	private static void NewCategoryButton(string InName, Transform InParent, DataHolder_Shop.EShopCategory InCategory)
	{
		UI_ShopCategoryButton button = NewChild<UI_ShopCategoryButton>(InName, InParent);
		button.m_setCategory = true;
		button.m_category = InCategory;
	}

	private static void NewCustomizeButton(string InName, Transform InParent, DataHolder_Shop.EShopCustomize InCustomize)
	{
		UI_ShopCategoryButton button = NewChild<UI_ShopCategoryButton>(InName, InParent);
		button.m_setCustomize = true;
		button.m_customize = InCustomize;
	}

	private static void NewClothingButton(string InName, Transform InParent, AnimalAccessoryAttachPoint InLocation)
	{
		UI_ShopCategoryButton button = NewChild<UI_ShopCategoryButton>(InName, InParent);
		button.m_setClothingLocation = true;
		button.m_clothingLocation = InLocation;
	}

	private static void NewPowerupButton(string InName, Transform InParent, DataHolder_Shop.EPowerupType InPowerup)
	{
		UI_ShopCategoryButton button = NewChild<UI_ShopCategoryButton>(InName, InParent);
		button.m_setPowerup = true;
		button.m_powerup = InPowerup;
	}
	#endregion
}
