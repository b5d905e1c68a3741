/*
 * Runs the main menu's shop and customization screen for the player's animal. Initialize builds
 * item grids from the enabled shop data and adds colour picker strips. It then re-applies the
 * saved accessories, powerups, colours, name and game mode to the player object. Each Heartbeat
 * call shows or hides panels from the current category, customize, clothing location and powerup
 * fields, then copies each "desired" field set by button handlers into its "current" field,
 * clearing the previewed item on every change. SetSelectedItem and EquipItem send a picked item
 * through UnequipPrior, attach or build it on the player, and save equipped flags through
 * StatManager.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Selection state is kept as current/desired pairs. Button handlers and the public setters write
/// only the desired half. Heartbeat computes panel visibility from the current half first and
/// copies desired into current afterwards, so a change made by a click is drawn on the following
/// Heartbeat.
/// </summary>
public class UI_Menu : UI
{
    /// <summary>
    /// Serializable so its fields can be filled in the Unity Inspector. It groups the labels and
    /// sprites that display the selected mode with the list of configured modes that ChangeMode
    /// reads.
    /// </summary>
    [Serializable]
    public class ModeSelect
    {
        /// <summary>
        /// ChangeMode indexes m_modes by the integer value of m_modeIdx, so the entry at position i
        /// is the one shown for the EModeType whose value is i. The m_modeType field is not
        /// consulted for that lookup.
        /// </summary>
        [Serializable]
        public class Modes
        {
            /// <summary>
            /// Localization key for the mode name; ChangeMode writes it to both m_modeNameLoc and
            /// m_modeNameLocPreview.
            /// </summary>
            public string m_modeNameLocKey = string.Empty;
            public string m_modeDescLocKey = string.Empty;
            /// <summary>
            /// Sprite name that ChangeMode assigns to m_modeSprite (when present) and to
            /// m_modeSprite2.
            /// </summary>
            public string m_modeSpriteName = string.Empty;
            public EModeType m_modeType;
            public string m_modeFinishedLocKey = string.Empty;
        }
        /// <summary>
        /// Both this label and m_modeNameLocPreview receive the same key from the selected mode
        /// entry and are re-localized on every ChangeMode call.
        /// </summary>
        public UILocalize m_modeNameLoc;
        public UILocalize m_modeNameLocPreview;
        public UILocalize m_modeDescLoc;
        /// <summary>
        /// Optional: ChangeMode only sets this sprite's name when the reference is not null, while
        /// m_modeSprite2 is assigned without that check.
        /// </summary>
        public UISprite m_modeSprite;
        public UISprite m_modeSprite2;
        public List<Modes> m_modes = new List<Modes>();
        public List<GameObject> m_modeRules = new List<GameObject>();
    }

    /// <summary>
    /// Values 0 to 4 double as indexes into m_modeSelect.m_modes and are persisted as a plain int
    /// through StatManager.SaveModeIndex. Selecting GEMS also sets Player.TimeRemaining in
    /// ChangeMode.
    /// </summary>
    public enum EModeType
    {
        JUMP,
        SURVIVOR,
        GEMS,
        SPEED,
        EXTREME,
    }

    /// <summary>
    /// Root of the whole menu UI. Heartbeat shows it only while StatManager's local state is MENU
    /// and returns early after hiding it otherwise.
    /// </summary>
    public GameObject m_root;
    /// <summary>
    /// Placeholder entry that InitNone instantiates once into each item grid except the eyes grid,
    /// named "-1_none".
    /// </summary>
    public GameObject m_nonePrefab;
    public UIInput m_inputName;
    private bool m_scaleClipSet;
    private float m_colorPickerTimer;
    private GameObject m_eye;

    // Prefabs
    public GameObject m_prefabPurchaseable;
    /// <summary>
    /// Instantiated once per palette colour by InitColorPicker. Its UI_ColorPicker receives the
    /// colour and the strip's NGUI_CenterOnChild.
    /// </summary>
    public GameObject m_prefabColorPicker;

    // Selections
    private DataHolder_Shop.EShopCategory m_currentCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
    /// <summary>
    /// m_currentCategory drives which panels Heartbeat shows. This desired value is written by the
    /// DesiredCategory setter and BtnClicked_Back, and Heartbeat copies it over, clearing the
    /// preview. UNASSIGNED with clothing location All is the top-level screen, where Play is shown.
    /// </summary>
    private DataHolder_Shop.EShopCategory m_desiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;

    /// <summary>
    /// All means no clothing slot is open; Head, Back and Feet pick which clothing grid and colour
    /// panels Heartbeat shows. The desired/current pair follows the same copy-on-Heartbeat rule as
    /// the category.
    /// </summary>
    private AnimalAccessoryAttachPoint m_currentClothingLocation = AnimalAccessoryAttachPoint.All;
    private AnimalAccessoryAttachPoint m_desiredClothingLocation = AnimalAccessoryAttachPoint.All;
    public AnimalAccessoryAttachPoint CurrentClothingLocation
    {
        get { return m_currentClothingLocation;  }
        set { m_currentClothingLocation = value; }
    }
    public AnimalAccessoryAttachPoint DesiredClothingLocation
    {
        get { return m_desiredClothingLocation;  }
        set { m_desiredClothingLocation = value; }
    }

    /// <summary>
    /// Sub-screen under the AVATAR category: UNASSIGNED and COLOR show the avatar selection, while
    /// PATTERN and EYES show their own grids. Leaving EYES or PATTERN re-selects the saved item in
    /// Heartbeat.
    /// </summary>
    private DataHolder_Shop.EShopCustomize m_currentCustomize = DataHolder_Shop.EShopCustomize.UNASSIGNED;
    private DataHolder_Shop.EShopCustomize m_desiredCustomize = DataHolder_Shop.EShopCustomize.UNASSIGNED;

    /// <summary>
    /// Neither field has an initializer, so both start at the enum member whose value is 0.
    /// Heartbeat compares the current one against UNASSIGNED, JETPACK, MAGNET and SHIELD to choose
    /// the powerup panel.
    /// </summary>
    private DataHolder_Shop.EPowerupType m_currentPowerup;
    private DataHolder_Shop.EPowerupType m_desiredPowerup;

    /// <summary>
    /// Left and right colour picker containers. Heartbeat shows the left one for avatar colour or a
    /// purchased clothing item in an open slot. The right one also appears for pattern and eye
    /// customizing.
    /// </summary>
    public GameObject m_colorPickerGameObjectL;
    public GameObject m_colorPickerGameObjectR;

    /// <summary>
    /// Each colour picker set follows the same pattern. It has a panel toggled by Heartbeat and a
    /// grid filled by InitColorPickers. Its NGUI_CenterOnChild has a centeredObject that names the
    /// picker the strip currently rests on. A cached UI_ColorPicker remembers the last centered
    /// picker, so TweenBlob fires only when that changes.
    /// </summary>
    public GameObject m_patternColorPanelL;
    public UIGrid m_patternColorPickerGridL;
    public NGUI_CenterOnChild m_uiPatternCenterOnChildL;
    /// <summary>
    /// Null until the pattern strip first centres on a picker; SetSelectedItem clears the strip's
    /// centeredObject but not this cache.
    /// </summary>
    private UI_ColorPicker m_patternCenteredPickerL = null;

    /// <summary>
    /// The eye strip has only a left side, filled from m_eyeColors, and is shown only while an eye
    /// item is previewed on the EYES screen.
    /// </summary>
    public GameObject m_eyeColorPanelL;
    public UIGrid m_eyeColorPickerGridL;
    public NGUI_CenterOnChild m_uiEyeCenterOnChildL;
    private UI_ColorPicker m_eyeCenteredPickerL = null;

    /// <summary>
    /// Head accessory strips: the left grid holds m_accessoryColors1 for ACCESSORY_MAIN and the
    /// right grid m_accessoryColors2 for ACCESSORY_SECONDARY. The body and feet sets below use the
    /// same two palettes.
    /// </summary>
    public GameObject m_accessoryHeadColorPanelL;
    public UIGrid m_accessoryHeadColorPickerGridL;
    public NGUI_CenterOnChild m_uiAccessoryHeadCenterOnChildL;
    public GameObject m_accessoryHeadColorPanelR;
    private UI_ColorPicker m_accessoryHeadCenteredPickerL = null;
    public UIGrid m_accessoryHeadColorPickerGridR;
    public NGUI_CenterOnChild m_uiAccessoryHeadCenterOnChildR;
    private UI_ColorPicker m_accessoryHeadCenteredPickerR = null;

    public GameObject m_accessoryBodyColorPanelL;
    public UIGrid m_accessoryBodyColorPickerGridL;
    public NGUI_CenterOnChild m_uiAccessoryBodyCenterOnChildL;
    public GameObject m_accessoryBodyColorPanelR;
    private UI_ColorPicker m_accessoryBodyCenteredPickerL = null;
    public UIGrid m_accessoryBodyColorPickerGridR;
    public NGUI_CenterOnChild m_uiAccessoryBodyCenterOnChildR;
    private UI_ColorPicker m_accessoryBodyCenteredPickerR = null;

    public GameObject m_accessoryFeetColorPanelL;
    public UIGrid m_accessoryFeetColorPickerGridL;
    public NGUI_CenterOnChild m_uiAccessoryFeetCenterOnChildL;
    public GameObject m_accessoryFeetColorPanelR;
    private UI_ColorPicker m_accessoryFeetCenteredPickerL = null;
    public UIGrid m_accessoryFeetColorPickerGridR;
    public NGUI_CenterOnChild m_uiAccessoryFeetCenterOnChildR;
    private UI_ColorPicker m_accessoryFeetCenteredPickerR = null;

    /// <summary>
    /// Avatar body strips: the left grid holds m_avatarColors1 for the MAIN colour and the right
    /// grid m_avatarColors2 for SECONDARY. These are the only strips SetSelectedItem does not
    /// clear.
    /// </summary>
    public GameObject m_avatarColorPanelL;
    public UIGrid m_avatarColorPickerGridL;
    public NGUI_CenterOnChild m_uiAvatarCenterOnChildL;
    public GameObject m_avatarColorPanelR;
    private UI_ColorPicker m_avatarCenteredPickerL = null;
    public UIGrid m_avatarColorPickerGridR;
    public NGUI_CenterOnChild m_uiAvatarCenterOnChildR;
    private UI_ColorPicker m_avatarCenteredPickerR = null;

    /// <summary>
    /// Selection panels. Heartbeat turns each one on for a single combination of current category,
    /// customize, clothing location or powerup. These combinations do not overlap, so at most one
    /// of these panels is active at a time.
    /// </summary>
    public GameObject m_selectionMain;
    public GameObject m_selectionClothing;
    public GameObject m_selectionAvatar;
    public GameObject m_selectionPatterns;
    public GameObject m_selectionEyes;
    public GameObject m_selectionClothingHead;
    public GameObject m_selectionClothingBody;
    public GameObject m_selectionClothingFeet;
    public GameObject m_selectionPowerups;
    public GameObject m_selectionPowerupBoost;
    public GameObject m_selectionPowerupMagnet;
    public GameObject m_selectionPowerupShield;

    /// <summary>
    /// Item grids filled by Initialize. Every grid except m_gridEyes first gets a "none"
    /// placeholder from InitNones. Only grids active in the hierarchy are repositioned each
    /// Heartbeat.
    /// </summary>
    public UIGrid m_gridPattern;
    public UIGrid m_gridClothingHead;
    public UIGrid m_gridClothingBody;
    public UIGrid m_gridClothingFeet;
    public UIGrid m_gridEyes;
    public UIGrid m_gridPowerupBoost;
    public UIGrid m_gridPowerupMagnet;
    public UIGrid m_gridPowerupShield;

    /// <summary>
    /// SetDescription reads the freshly localized label text into m_description.
    /// m_descriptionOutput is what the label should finally show: the same text for unlocked items,
    /// or that text formatted with the unlock height for locked ones.
    /// </summary>
    private string m_description;
    private string m_descriptionOutput;

    /// <summary>
    /// Play, education and eyeball objects are shown together only on the top-level screen. The
    /// back button is shown everywhere else except the LEADERBOARDS category.
    /// </summary>
    public GameObject m_buttonPlay;
    public GameObject m_buttonBack;
    public GameObject m_educationBtn;
    public GameObject m_eyeball;

    private DataHolder_Shop.ShopData m_shopDataPreview;
    private AnimalSpeciesDef m_animalSpeciesDef;
    /// <summary>
    /// The purchaseable currently previewed. SetSelectedItem sets it; ResetItemPreviewed clears it,
    /// which happens on every category, customize, clothing location or powerup change in Heartbeat
    /// and in UnEquipItem. Most colour-strip and description logic does nothing while it is null.
    /// </summary>
    private UI_ShopPurchaseable m_itemPreviewed;
    /// <summary>
    /// Shown by Heartbeat when a non-eye, non-pattern item is previewed, or an eye or pattern item
    /// that is still locked.
    /// </summary>
    public GameObject m_itemDetails;
    public UILocalize m_itemName;
    public UILocalize m_itemDescription;
    public UILabel m_itemDescriptionLabel;

    /// <summary>
    /// Accessory objects and shop entries per slot, filled by EquipAccessory from the player's
    /// attached accessory. InitColor uses the shop entries for per-item colours. Heartbeat compares
    /// the accessory's def to find the matching purchaseable when a slot is opened.
    /// </summary>
    public AnimalAttachedAccessory m_accessoryHead;
    public DataHolder_Shop.ShopData m_accessoryHeadShopData;
    public AnimalAttachedAccessory m_accessoryBody;
    public DataHolder_Shop.ShopData m_accessoryBodyShopData;
    public AnimalAttachedAccessory m_accessoryFeet;
    public DataHolder_Shop.ShopData m_accessoryFeetShopData;

    /// <summary>
    /// Filled through AddPurchaseable, which ignores duplicates. UpdatePurchaseables resets every
    /// entry, and Heartbeat searches it for the item matching a worn accessory's def.
    /// </summary>
    private List<UI_ShopPurchaseable> m_purchaseables = new List<UI_ShopPurchaseable>();

    /// <summary>
    /// First enabled eye and pattern entries whose m_index equals the saved ID, found in
    /// Initialize. InitColor passes them to GetColor so the colour is read for that item; they stay
    /// null when no entry matches.
    /// </summary>
    private DataHolder_Shop.ShopData m_eyeData;
    private DataHolder_Shop.ShopData m_patternData;

    /// <summary>
    /// Guard so StatManager.UnlockItems runs only once per instance, even though both Initialize
    /// and every Heartbeat call UnlockItems.
    /// </summary>
    private bool m_itemsUnlocked;

    /// <summary>
    /// Read-only from outside; only Heartbeat advances the current category from the desired one.
    /// </summary>
    public DataHolder_Shop.EShopCategory CurrentCategory
    {
        get { return m_currentCategory;  }
    }

    public DataHolder_Shop.EShopCategory DesiredCategory
    {
        get { return m_desiredCategory;  }
        set { m_desiredCategory = value; }
    }

    public DataHolder_Shop.EShopCustomize CurrentCustomize
    {
        get { return m_currentCustomize;  }
    }

    public DataHolder_Shop.EShopCustomize DesiredCustomize
    {
        get { return m_desiredCustomize;  }
        set { m_desiredCustomize = value; }
    }

    public DataHolder_Shop.EPowerupType CurrentPowerup
    {
        get { return m_currentPowerup;  }
    }

    public DataHolder_Shop.EPowerupType DesiredPowerup
    {
        get { return m_desiredPowerup;  }
        set { m_desiredPowerup = value; }
    }

    public DataHolder_Shop.ShopData ShopDataPreview
    {
        get { return m_shopDataPreview;  }
        set { m_shopDataPreview = value; }
    }

    public UI_ShopPurchaseable ItemPreviewed
    {
        get { return m_itemPreviewed;  }
    }

    /// <summary>
    /// Shown only while GCManager.ServiceIsReady is true, re-checked every Heartbeat while the menu
    /// is visible.
    /// </summary>
    public GameObject m_gameCircle;
    /// <summary>
    /// Cast from the saved int in Initialize and stepped by the mode buttons. It may briefly hold a
    /// value outside the list range until ChangeMode wraps it.
    /// </summary>
    private EModeType m_modeIdx;
    public ModeSelect m_modeSelect;
    public EModeType ModeIdx
    {
        get { return m_modeIdx;  }
    }

    /// <summary>
    /// Order matters. UnlockItems runs before the grids are built, and the "none" placeholders are
    /// created before any item. m_eyeData and m_patternData are found, and Equip fills the
    /// accessory shop data, before InitColors reads them. Without that order, InitColors would skip
    /// the accessories and read eye and pattern colours without an item.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // Sets the player's species by ID before any accessory, pattern or eye is applied to
        // m_animalObject below.
        Core.GameManager.ObjectManager.Player.m_animalObject.SetSpeciesWithID("Kangaroo");

        UnlockItems();
        InitNones();

        // Disabled entries are skipped. Powerups are split by powerup type and clothing by attach
        // point. An entry of any other powerup type or attach point lands in no bucket and gets no
        // grid entry.
        List<DataHolder_Shop.ShopData> powerupsBoost   = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> powerupsMagnet  = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> powerupsShield  = new List<DataHolder_Shop.ShopData>();

        List<DataHolder_Shop.ShopData> clothingHead    = new List<DataHolder_Shop.ShopData>();
        // Back-slot clothing is later placed into m_gridClothingBody.
        List<DataHolder_Shop.ShopData> clothingBack    = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> clothingFeet    = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> eyes            = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> patterns        = new List<DataHolder_Shop.ShopData>();

        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; i++)
        {
            DataHolder_Shop.ShopData shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];
            if (shopData.m_enabled == false)
            {
                continue;
            }

            switch (shopData.m_type)
            {
                case DataHolder_Shop.EType.POWERUP:
                {
                    if (shopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
                    {
                        powerupsBoost.Add(shopData);
                    }
                    else if (shopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
                    {
                        powerupsMagnet.Add(shopData);
                    }
                    else if (shopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
                    {
                        powerupsShield.Add(shopData);
                    }
                    break;
                }

                case DataHolder_Shop.EType.CLOTHING:
                {
                    if (shopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Head)
                    {
                        clothingHead.Add(shopData);
                    }
                    else if (shopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Back)
                    {
                        clothingBack.Add(shopData);
                    }
                    else if (shopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Feet)
                    {
                        clothingFeet.Add(shopData);
                    }
                    break;
                }

                case DataHolder_Shop.EType.EYE:
                {
                    eyes.Add(shopData);
                    break;
                }

                case DataHolder_Shop.EType.PATTERN:
                {
                    patterns.Add(shopData);
                    break;
                }
            }
        }

        // Each bucket is replaced by the list ComparePrices returns, and the grid entries below
        // are created in that returned order.
        powerupsBoost  = Core.StatManager.ComparePrices(powerupsBoost); 
        powerupsMagnet = Core.StatManager.ComparePrices(powerupsMagnet); 
        powerupsShield = Core.StatManager.ComparePrices(powerupsShield); 

        clothingHead   = Core.StatManager.ComparePrices(clothingHead); 
        clothingBack   = Core.StatManager.ComparePrices(clothingBack); 
        clothingFeet   = Core.StatManager.ComparePrices(clothingFeet); 
        eyes           = Core.StatManager.ComparePrices(eyes); 
        patterns       = Core.StatManager.ComparePrices(patterns); 

        for (int i = 0; i < powerupsBoost.Count; i++)
        {
            InitPurchaseable(powerupsBoost[i], m_gridPowerupBoost);
        }

        for (int i = 0; i < powerupsMagnet.Count; i++)
        {
            InitPurchaseable(powerupsMagnet[i], m_gridPowerupMagnet);
        }

        for (int i = 0; i < powerupsShield.Count; i++)
        {
            InitPurchaseable(powerupsShield[i], m_gridPowerupShield);
        }

        for (int i = 0; i < clothingHead.Count; i++)
        {
            InitPurchaseable(clothingHead[i], m_gridClothingHead);
        }

        for (int i = 0; i < clothingBack.Count; i++)
        {
            InitPurchaseable(clothingBack[i], m_gridClothingBody);
        }

        for (int i = 0; i < clothingFeet.Count; i++)
        {
            InitPurchaseable(clothingFeet[i], m_gridClothingFeet);
        }

        // The first eye whose m_index equals the saved eye ID becomes m_eyeData and is saved as
        // equipped; the null check keeps later entries with the same index from replacing it.
        int eyeID = Core.StatManager.ExternalGetEyeID();
        for (int i = 0; i < eyes.Count; i++)
        {
            InitPurchaseable(eyes[i], m_gridEyes);
            if (m_eyeData == null && eyeID == eyes[i].m_index)
            {
                m_eyeData = eyes[i];
                Core.StatManager.ExternalSaveShopDataIsEquipped(eyes[i], true);
            }
        }

        // Same matching as the eyes, by saved pattern ID, except that the pattern entry is not
        // saved as equipped here.
        int patternID = Core.StatManager.GetPatternID();
        for (int i = 0; i < patterns.Count; i++)
        {
            InitPurchaseable(patterns[i], m_gridPattern);
            if (m_patternData == null && patternID == patterns[i].m_index)
            {
                m_patternData = patterns[i];
            }
        }

        // Fills the name field from the saved name; OnSubmit_NameChange writes edits back.
        m_inputName.text = Core.StatManager.GetName();
        Equip();
        InitColorPickers();
        InitColors();

        // The saved index is cast without a range check; ChangeMode wraps it into the list range
        // before indexing m_modes.
        m_modeIdx = (EModeType)Core.StatManager.GetModeIndex();
        ChangeMode();
        // Equipped-set achievements are checked on start-up as well as when Play is pressed.
        Achievements_Equipped();
    }

    /// <summary>
    /// Adds one placeholder to each item grid. The eyes grid is not included, so it holds only real
    /// eye items.
    /// </summary>
    private void InitNones()
    {
        InitNone(m_gridPowerupBoost);
        InitNone(m_gridPowerupMagnet);
        InitNone(m_gridPowerupShield);

        InitNone(m_gridClothingHead);
        InitNone(m_gridClothingBody);
        InitNone(m_gridClothingFeet);
        InitNone(m_gridPattern);
    }

    /// <summary>
    /// Each strip gets one child per palette colour in list order, so child index equals colour
    /// index; GetChild relies on this. Example: a saved MAIN colour ID of 3 centres
    /// m_avatarColorPickerGridL on its fourth child. All three left accessory strips share
    /// m_accessoryColors1 and all three right ones m_accessoryColors2.
    /// </summary>
    private void InitColorPickers()
    {
        int id = 0;
        InitColorPicker(m_avatarColorPickerGridL     , Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors1   , m_uiAvatarCenterOnChildL     , id);
        InitColorPicker(m_avatarColorPickerGridR     , Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors2   , m_uiAvatarCenterOnChildR     , id);
        InitColorPicker(m_patternColorPickerGridL    , Core.GameManager.ObjectManager.DataHolderColor.m_patternColors   , m_uiPatternCenterOnChildL    , id);
        InitColorPicker(m_accessoryHeadColorPickerGridL  , Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1, m_uiAccessoryHeadCenterOnChildL  , id);
        InitColorPicker(m_accessoryHeadColorPickerGridR  , Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2, m_uiAccessoryHeadCenterOnChildR  , id);
        InitColorPicker(m_accessoryBodyColorPickerGridL  , Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1, m_uiAccessoryBodyCenterOnChildL  , id);
        InitColorPicker(m_accessoryBodyColorPickerGridR  , Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2, m_uiAccessoryBodyCenterOnChildR  , id);
        InitColorPicker(m_accessoryFeetColorPickerGridL  , Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1, m_uiAccessoryFeetCenterOnChildL  , id);
        InitColorPicker(m_accessoryFeetColorPickerGridR  , Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2, m_uiAccessoryFeetCenterOnChildR  , id);
        InitColorPicker(m_eyeColorPickerGridL        , Core.GameManager.ObjectManager.DataHolderColor.m_eyeColors       , m_uiEyeCenterOnChildL        , id);
    }

    /// <summary>
    /// Applies every saved colour channel once at start-up. PATTERN and EYE also set the pattern or
    /// eye shape before colouring it.
    /// </summary>
    private void InitColors()
    {
        InitColor(StatManager.EColors.MAIN);
        InitColor(StatManager.EColors.SECONDARY);
        InitColor(StatManager.EColors.PATTERN);
        InitColor(StatManager.EColors.ACCESSORY_MAIN);
        InitColor(StatManager.EColors.ACCESSORY_SECONDARY);
        InitColor(StatManager.EColors.EYE);
    }

    /// <summary>
    /// Called on every Heartbeat while the menu is shown; Reposition skips grids that are not
    /// active in the hierarchy.
    /// </summary>
    private void RepositionGrids()
    {
        Reposition(m_gridPattern);
        Reposition(m_gridClothingHead);
        Reposition(m_gridClothingBody);
        Reposition(m_gridClothingFeet);
        Reposition(m_gridEyes);
        Reposition(m_gridPowerupBoost);
        Reposition(m_gridPowerupMagnet);
        Reposition(m_gridPowerupShield);
    }
    private void Reposition(UIGrid InGrid)
    {
        if (InGrid.gameObject.activeInHierarchy)
        {
            InGrid.Reposition();
        }
    }

    /// <summary>
    /// Keeps each purchaseable at most once, so UpdatePurchaseables resets it a single time.
    /// </summary>
    public void AddPurchaseable(UI_ShopPurchaseable InPurchaseable)
    {
        if ((m_purchaseables.Contains(InPurchaseable) == false))
        {
            m_purchaseables.Add(InPurchaseable);
        }
    }

    /// <summary>
    /// List.Remove returns false and changes nothing when the item is not registered.
    /// </summary>
    public void RemovePurchaseable(UI_ShopPurchaseable InPurchaseable)
    {
        m_purchaseables.Remove(InPurchaseable);
    }

    /// <summary>
    /// Re-applies saved equipment. A clothing item is attached when its defName equals any of the
    /// three saved attached names. A powerup object is built only when the entry is saved as
    /// equipped, is purchased and has uses above 0. It is also built only when the player has no
    /// object of that type yet, so the first qualifying entry in shop order wins. Example: a
    /// jetpack saved as equipped but with 0 uses is skipped.
    /// </summary>
    private void Equip()
    {
        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; i++)
        {
            DataHolder_Shop.ShopData shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];
            if (shopData.m_type == DataHolder_Shop.EType.CLOTHING)
            {
                string headAccessory = (string)Core.StatManager.ExternalGetAccessoryAttached(AnimalAccessoryAttachPoint.Head);
                string backAccessory = (string)Core.StatManager.ExternalGetAccessoryAttached(AnimalAccessoryAttachPoint.Back);
                string feetAccessory = (string)Core.StatManager.ExternalGetAccessoryAttached(AnimalAccessoryAttachPoint.Feet);

                // EquipAccessory places the item by its own def's attach point, whichever saved
                // slot name it matched.
                string currentAccessory = shopData.m_animalAccessoryDef.defName;
                if (currentAccessory == headAccessory)
                {
                    EquipAccessory(shopData);
                }
                else if (currentAccessory == backAccessory)
                {
                    EquipAccessory(shopData);
                }
                else if (currentAccessory == feetAccessory)
                {
                    EquipAccessory(shopData);
                }
            }
            else if (shopData.m_type == DataHolder_Shop.EType.POWERUP)
            {
                bool shopDataEquipped = Core.StatManager.ExternalGetShopDataIsEquipped(shopData);
                bool shopDataPurchased = Core.StatManager.ExternalGetShopDataIsPurchased(shopData);
                int uses = (int)Core.StatManager.GetPowerupUses(shopData);

                bool purchasedAndEquipped = shopDataEquipped && shopDataPurchased;
                bool equippedWithUses = purchasedAndEquipped && uses > 0;
                if (equippedWithUses)
                {
                    switch (shopData.m_powerupType)
                    {
                        case DataHolder_Shop.EPowerupType.JETPACK:
                        {
                            // The null test keeps a powerup object that is already present, such
                            // as one attached by EquipItem, when Equip runs again from
                            // BtnClicked_Back.
                            if (Core.GameManager.ObjectManager.Player.Jetpack == null)
                            {
                                EquipPowerup(shopData);
                            }
                            break;
                        }

                        case DataHolder_Shop.EPowerupType.MAGNET:
                        {
                            if (Core.GameManager.ObjectManager.Player.Magnet == null)
                            {
                                EquipPowerup(shopData);
                            }
                            break;
                        }

                        case DataHolder_Shop.EPowerupType.SHIELD:
                        {
                            if (Core.GameManager.ObjectManager.Player.Shield == null)
                            {
                                EquipPowerup(shopData);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a saved colour ID per channel and uses it directly as an index into the matching
    /// palette list, so the ID must lie within that list's range. MAIN, SECONDARY and PATTERN pass
    /// the enum's integer value as the body colour slot. The accessory channels skip any slot with
    /// no shop data.
    /// </summary>
    private void InitColor(StatManager.EColors InColorEnum)
    {
        int colorID = -1;
        Color color = Color.white;

        switch (InColorEnum)
        {
            case StatManager.EColors.MAIN:
            {
                colorID = Core.StatManager.GetColor(null, StatManager.EColors.MAIN);
                color = Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors1[colorID];
                Core.GameManager.ObjectManager.Player.m_animalObject.SetBodyColor((int)InColorEnum, color);
                break;
            }

            case StatManager.EColors.SECONDARY:
            {
                colorID = Core.StatManager.GetColor(null, StatManager.EColors.SECONDARY);
                color = Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors2[colorID];
                Core.GameManager.ObjectManager.Player.m_animalObject.SetBodyColor((int)InColorEnum, color);
                break;
            }

            case StatManager.EColors.PATTERN:
            {
                int patternID = Core.StatManager.GetPatternID();
                Core.GameManager.ObjectManager.Player.m_animalObject.SetPatternWithIndex(patternID);

                // The pattern colour is stored per pattern item, so m_patternData from Initialize
                // selects which item's colour is read.
                colorID = Core.StatManager.GetColor(m_patternData, StatManager.EColors.PATTERN);
                color = Core.GameManager.ObjectManager.DataHolderColor.m_patternColors[colorID];
                Core.GameManager.ObjectManager.Player.m_animalObject.SetBodyColor((int)InColorEnum, color);
                break;
            }
            case StatManager.EColors.EYE:
            {
                int eyeID = Core.StatManager.ExternalGetEyeID();
                Core.GameManager.ObjectManager.Player.m_animalObject.SetEyeWithIndex(eyeID);

                colorID = Core.StatManager.GetColor(m_eyeData, StatManager.EColors.EYE);
                color = Core.GameManager.ObjectManager.DataHolderColor.m_eyeColors[colorID];
                Core.GameManager.ObjectManager.Player.m_animalObject.SetEyeColor(color);
                break;
            }

            case StatManager.EColors.ACCESSORY_MAIN:
            {
                if (m_accessoryHeadShopData != null)
                {
                    colorID = Core.StatManager.GetColor(m_accessoryHeadShopData, StatManager.EColors.ACCESSORY_MAIN);
                    color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[colorID];
                    // Colour index 0 on an accessory takes the ACCESSORY_MAIN colour from palette
                    // 1; index 1 below takes ACCESSORY_SECONDARY from palette 2, the same split
                    // EquipAccessory uses.
                    m_accessoryHead.SetColor(0, color);
                }
				
                if (m_accessoryBodyShopData != null)
                {
                    colorID = Core.StatManager.GetColor(m_accessoryBodyShopData, StatManager.EColors.ACCESSORY_MAIN);
                    color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[colorID];
                    m_accessoryBody.SetColor(0, color);
                }

                if (m_accessoryFeetShopData != null)
                {
                    colorID = Core.StatManager.GetColor(m_accessoryFeetShopData, StatManager.EColors.ACCESSORY_MAIN);
                    color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[colorID];
                    m_accessoryFeet.SetColor(0, color);
                }
                break;
            }

            case StatManager.EColors.ACCESSORY_SECONDARY:
            {
                if (m_accessoryHeadShopData != null)
                {
                    colorID = Core.StatManager.GetColor(m_accessoryHeadShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                    color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[colorID];
                    m_accessoryHead.SetColor(1, color);
                }
				
                if (m_accessoryBodyShopData != null)
                {
                    colorID = Core.StatManager.GetColor(m_accessoryBodyShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                    color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[colorID];
                    m_accessoryBody.SetColor(1, color);
                }

                if (m_accessoryFeetShopData != null)
                {
                    colorID = Core.StatManager.GetColor(m_accessoryFeetShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                    color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[colorID];
                    m_accessoryFeet.SetColor(1, color);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Child order matches palette order because InitColorPicker adds colours in list order with
    /// sorting off. An index at or past the child count makes Transform.GetChild raise an error.
    /// </summary>
    private Transform GetChild(UIGrid InGrid, int InIdx)
    {
        return InGrid.transform.GetChild(InIdx);
    }

    /// <summary>
    /// Parents the placeholder to the grid and resets its local transform, so it sits at the grid
    /// origin until the grid's Reposition lays it out.
    /// </summary>
    private void InitNone(UIGrid InGrid)
    {
        GameObject tmpObject = SharedData.Instance(m_nonePrefab) as GameObject;
        tmpObject.name = "-1_none";
        tmpObject.transform.parent = InGrid.transform;
        tmpObject.transform.localPosition = SharedData.Zero;
        tmpObject.transform.localRotation = SharedData.Identity;
        tmpObject.transform.localScale = SharedData.One;
    }

    /// <summary>
    /// Eye and pattern entries are named by their m_index and all others by price. Example: an item
    /// priced 250 is named "250", while the eye with index 7 is named "7".
    /// </summary>
    private void InitPurchaseable(DataHolder_Shop.ShopData InData, UIGrid InGrid)
    {
        GameObject tmpObject = SharedData.Instance(m_prefabPurchaseable) as GameObject;

        if (InData.m_type == DataHolder_Shop.EType.EYE || InData.m_type == DataHolder_Shop.EType.PATTERN)
        {
            tmpObject.name = InData.m_index.ToString();
        }
        else
        {
            tmpObject.name = InData.m_price.ToString();
        }

        tmpObject.transform.parent = InGrid.transform;
        tmpObject.transform.localPosition = SharedData.Zero;
        tmpObject.transform.localRotation = SharedData.Identity;
        tmpObject.transform.localScale = SharedData.One;
        UI_ShopPurchaseable shopPurchaseable = tmpObject.GetComponent<UI_ShopPurchaseable>();
        // Handing over the shop data is the last step, after the object is parented to its grid.
        shopPurchaseable.ShopData = InData;
    }

    /// <summary>
    /// The InIdx argument is not read; each colour's position comes from the loop counter.
    /// </summary>
    private void InitColorPicker(UIGrid InGrid, List<Color> InColors, NGUI_CenterOnChild InCenterChild, int InIdx)
    {
        // NGUI's UIGrid sorts children by name when sorted is true, which would put "Color: 10"
        // before "Color: 2". Turning it off keeps child index equal to palette index for GetChild.
        InGrid.sorted = false;
        Color color = Color.white;
        GameObject tmpObject = null;
        UI_ColorPicker colorPicker = null;
        for (int i = 0; i < InColors.Count; i++)
        {
            color                    = InColors[i];
            tmpObject                = SharedData.Instance(m_prefabColorPicker) as GameObject;
            tmpObject.name           = "Color: " + i.ToString();
            tmpObject.transform.parent        = InGrid.transform;
            tmpObject.transform.localPosition = SharedData.Zero;
            tmpObject.transform.localRotation = SharedData.Identity;
            tmpObject.transform.localScale    = SharedData.One;
            colorPicker              = tmpObject.GetComponent<UI_ColorPicker>();
            colorPicker.m_color      = color;
            colorPicker.m_centeredObject = InCenterChild;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Runs StatManager.UnlockItems at most once; later calls only see the flag set.
    /// </summary>
    private void UnlockItems()
    {
        if (m_itemsUnlocked == false)
        {
            Core.StatManager.UnlockItems();
            m_itemsUnlocked = true;
        }
    }

    /// <summary>
    /// The order inside matters. Panel visibility is computed from the current fields, and the
    /// colour strips are serviced. Only then are desired values copied into current, each copy
    /// clearing the preview. The description is refreshed last, so it reflects any preview
    /// re-selected during the copy.
    /// </summary>
    public override void Heartbeat()
    {
        base.Heartbeat();

        UnlockItems();
        // While the local state is anything but MENU, the root is hidden and nothing else runs,
        // including the desired-to-current copy, so pending changes wait until the menu shows
        // again.
        bool showUI = Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.MENU;
        SharedData.SetActiveUI(m_root, showUI);
        if (showUI == false) { return; }

        SharedData.SetActive(m_gameCircle, Core.GCManager.ServiceIsReady);
        
        RepositionGrids();

        // Treated as not purchased for powerups, so a previewed powerup never opens the clothing
        // colour panels below.
        bool itemPurchased = false;
        if (m_itemPreviewed != null)
        {
            itemPurchased = IsPurchased();
            if (itemPurchased == true && m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP)
            {
                itemPurchased = false;
            }
        }

        // The pattern colour panel needs a previewed pattern, because its strip reads that item's
        // saved colour.
        bool activePattern    = ((m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR   && m_currentCustomize == DataHolder_Shop.EShopCustomize.PATTERN   && m_itemPreviewed != null));
        bool activeAvatar     = ((m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR   && m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR) || (m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation != AnimalAccessoryAttachPoint.All && itemPurchased));
        // The right container also covers the pattern and eye screens, whose single strips sit on
        // the right side, while the left container is limited to avatar colour and purchased
        // clothing.
        bool activeColorPicker= ((m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR   && (m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR || activePattern || m_currentCustomize == DataHolder_Shop.EShopCustomize.EYES)) || (m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation != AnimalAccessoryAttachPoint.All && itemPurchased)) ;
        
        SharedData.SetActiveUI(m_colorPickerGameObjectL       , activeAvatar);
        SharedData.SetActiveUI(m_colorPickerGameObjectR       , activeColorPicker);

        // Each slot's two colour panels open only on that slot's screen with a purchased item
        // previewed; unpurchased items can be tried on but not recoloured.
        bool activeAccHead     = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Head && itemPurchased;
        SharedData.SetActiveUI(m_accessoryHeadColorPanelL  , activeAccHead && m_itemPreviewed != null);
        SharedData.SetActiveUI(m_accessoryHeadColorPanelR  , activeAccHead && m_itemPreviewed != null);

        bool activeAccBody     = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Back && itemPurchased;
        SharedData.SetActiveUI(m_accessoryBodyColorPanelL  , activeAccBody && m_itemPreviewed != null);
        SharedData.SetActiveUI(m_accessoryBodyColorPanelR  , activeAccBody && m_itemPreviewed != null);

        bool activeAccFeet     = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Feet && itemPurchased;
        SharedData.SetActiveUI(m_accessoryFeetColorPanelL  , activeAccFeet && m_itemPreviewed != null);
        SharedData.SetActiveUI(m_accessoryFeetColorPanelR  , activeAccFeet && m_itemPreviewed != null);
      
        bool activeAvatarColor = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR;
        SharedData.SetActiveUI(m_avatarColorPanelL         , activeAvatarColor);
        SharedData.SetActiveUI(m_avatarColorPanelR         , activeAvatarColor);
        SharedData.SetActiveUI(m_patternColorPanelL        , activePattern);

        bool activeEyeColor = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.EYES;
        SharedData.SetActiveUI(m_eyeColorPanelL            , activeEyeColor && m_itemPreviewed != null);

        bool activeAvatarPatterns = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.PATTERN;
        SharedData.SetActiveUI(m_selectionPatterns         , activeAvatarPatterns);

        bool activeAvatarEyes     = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.EYES;
        SharedData.SetActiveUI(m_selectionEyes             , activeAvatarEyes);

        // Same condition as activePlay below: the top-level screen is category UNASSIGNED with no
        // clothing slot open.
        bool activeSelectionMain = m_currentCategory == DataHolder_Shop.EShopCategory.UNASSIGNED && m_currentClothingLocation == AnimalAccessoryAttachPoint.All;
        SharedData.SetActiveUI(m_selectionMain             , activeSelectionMain);

        bool activeAvatarUnassigned = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR  && (m_currentCustomize == DataHolder_Shop.EShopCustomize.UNASSIGNED || m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR);
        SharedData.SetActiveUI(m_selectionAvatar           , activeAvatarUnassigned);

        // POWERUPS
        bool activePowerupUnassigned = m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS && m_currentPowerup == DataHolder_Shop.EPowerupType.UNASSIGNED;
        SharedData.SetActiveUI(m_selectionPowerups, activePowerupUnassigned);

        bool activePowerupBoost = m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS && m_currentPowerup == DataHolder_Shop.EPowerupType.JETPACK;
        SharedData.SetActiveUI(m_selectionPowerupBoost, activePowerupBoost);

        bool activePowerupMagnet = m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS && m_currentPowerup == DataHolder_Shop.EPowerupType.MAGNET;
        SharedData.SetActiveUI(m_selectionPowerupMagnet, activePowerupMagnet);

        bool activePowerupShield = m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS && m_currentPowerup == DataHolder_Shop.EPowerupType.SHIELD;
        SharedData.SetActiveUI(m_selectionPowerupShield, activePowerupShield);


        // CLOTHING
        bool activeClothingUnassigned = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.All;
        SharedData.SetActiveUI(m_selectionClothing         , activeClothingUnassigned);

        bool activeClothingHead = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Head;
        SharedData.SetActiveUI(m_selectionClothingHead     , activeClothingHead);

        bool activeClothingBack = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Back;
        SharedData.SetActiveUI(m_selectionClothingBody     , activeClothingBack);

        bool activeClothingFeet = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Feet;
        SharedData.SetActiveUI(m_selectionClothingFeet     , activeClothingFeet);

        bool activePlay = m_currentCategory == DataHolder_Shop.EShopCategory.UNASSIGNED && m_currentClothingLocation == AnimalAccessoryAttachPoint.All;
        SharedData.SetActiveUI(m_buttonPlay , activePlay);
        SharedData.SetActiveUI(m_educationBtn, activePlay);
        SharedData.SetActiveUI(m_eyeball, activePlay);

        // Back is hidden on the top-level screen and on LEADERBOARDS.
        bool showback = m_currentCategory != DataHolder_Shop.EShopCategory.LEADERBOARDS;
        SharedData.SetActiveUI(m_buttonBack, !activePlay && showback);
        
        // Only the first active case is serviced per Heartbeat, checked in the order avatar
        // colour, head, body, feet, eye, pattern. Each call returns the picker to cache, which is
        // unchanged unless the strip settled on a new one.
        if (activeAvatarColor == true)
        {
            m_avatarCenteredPickerL = AvatarColorPicker(m_uiAvatarCenterOnChildL, m_avatarCenteredPickerL, StatManager.EColors.MAIN);
            m_avatarCenteredPickerR = AvatarColorPicker(m_uiAvatarCenterOnChildR, m_avatarCenteredPickerR, StatManager.EColors.SECONDARY);
        }
        else if (activeAccHead == true)
        {
            m_accessoryHeadCenteredPickerL  = AccessoryColorPicker(m_uiAccessoryHeadCenterOnChildL , m_accessoryHeadCenteredPickerL , StatManager.EColors.MAIN);
            m_accessoryHeadCenteredPickerR  = AccessoryColorPicker(m_uiAccessoryHeadCenterOnChildR , m_accessoryHeadCenteredPickerR , StatManager.EColors.SECONDARY);
        }
        else if (activeAccBody == true)
        {
            m_accessoryBodyCenteredPickerL  = AccessoryColorPicker(m_uiAccessoryBodyCenterOnChildL , m_accessoryBodyCenteredPickerL , StatManager.EColors.MAIN);
            m_accessoryBodyCenteredPickerR  = AccessoryColorPicker(m_uiAccessoryBodyCenterOnChildR , m_accessoryBodyCenteredPickerR , StatManager.EColors.SECONDARY);
        }
        else if (activeAccFeet == true)
        {
            m_accessoryFeetCenteredPickerL  = AccessoryColorPicker(m_uiAccessoryFeetCenterOnChildL , m_accessoryFeetCenteredPickerL , StatManager.EColors.MAIN);
            m_accessoryFeetCenteredPickerR  = AccessoryColorPicker(m_uiAccessoryFeetCenterOnChildR , m_accessoryFeetCenteredPickerR , StatManager.EColors.SECONDARY);
        }
        else if (activeEyeColor == true)
        {
            m_eyeCenteredPickerL            = EyeColorPicker(m_uiEyeCenterOnChildL      , m_eyeCenteredPickerL);
        }
        else if (activePattern == true)
        {
            m_patternCenteredPickerL        = AvatarColorPicker(m_uiPatternCenterOnChildL    , m_patternCenteredPickerL     , StatManager.EColors.PATTERN);
        }

        // The preview is cleared before switching so the old item's colour panels and details do
        // not carry into the new screen.
        if (m_currentCategory != m_desiredCategory)
        {
            ResetItemPreviewed();
            m_currentCategory = m_desiredCategory;
        }

        // While a picture is being taken the desired category is forced back to UNASSIGNED. The
        // copy above has already run, so the current category follows on the next Heartbeat.
        // Example: desired CLOTHING during a picture becomes UNASSIGNED now and current becomes
        // UNASSIGNED one call later.
        if (Core.GameManager.TakingPicture && m_desiredCategory != DataHolder_Shop.EShopCategory.UNASSIGNED)
        {
            Debug.Log("Switch Category: " + m_desiredCategory.ToString() + " back to UNASSIGNED");
            m_desiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
        }

        // The EYES and PATTERN tests read the customize value being left, because current is only
        // overwritten at the end of this block. Leaving the eyes or pattern screen therefore
        // re-selects the grid entry matching the saved ID through SetSelectedItem, which also
        // equips it. When nothing matches, SetSelectedItem(null) just leaves the preview empty.
        if (m_currentCustomize != m_desiredCustomize)
        {
            ResetItemPreviewed();
            if (m_currentCustomize == DataHolder_Shop.EShopCustomize.EYES)
            {
                int eyeID = Core.StatManager.ExternalGetEyeID();
                UI_ShopPurchaseable savedItem = null;
                for (int i = 0; i < m_gridEyes.transform.childCount; i++)
                {
                    Transform t = m_gridEyes.transform.GetChild(i);
                    UI_ShopPurchaseable purchaseable = t.GetComponent<UI_ShopPurchaseable>();
                    if (purchaseable != null && purchaseable.ShopData != null && purchaseable.ShopData.m_index == eyeID)
                    {
                        savedItem = purchaseable;
                        break;
                    }
                }
                SetSelectedItem(savedItem);
            }
            else if (m_currentCustomize == DataHolder_Shop.EShopCustomize.PATTERN)
            {
                int patternID = Core.StatManager.GetPatternID();
                UI_ShopPurchaseable savedItem = null;
                for (int i = 0; i < m_gridPattern.transform.childCount; i++)
                {
                    Transform t = m_gridPattern.transform.GetChild(i);
                    UI_ShopPurchaseable purchaseable = t.GetComponent<UI_ShopPurchaseable>();
                    if (purchaseable != null && purchaseable.ShopData != null && purchaseable.ShopData.m_index == patternID)
                    {
                        savedItem = purchaseable;
                        break;
                    }
                }
                SetSelectedItem(savedItem);
            }
            m_currentCustomize = m_desiredCustomize;
        }

        // Opening a slot whose worn accessory is set, and whose def name is not "-1", previews the
        // registered purchaseable with the same accessory def. That shows its details and colour
        // strips at once.
        if (m_currentClothingLocation != m_desiredClothingLocation)
        {
            ResetItemPreviewed();
            m_currentClothingLocation = m_desiredClothingLocation;
            if (m_currentClothingLocation == AnimalAccessoryAttachPoint.Head && m_accessoryHead != null && m_accessoryHead.accDef.defName != "-1")
            {
                for (int i = 0; i < m_purchaseables.Count; i++)
                {
                    if (m_purchaseables[i].ShopData.m_animalAccessoryDef == m_accessoryHead.accDef)
                    {
                        SetSelectedItem(m_purchaseables[i]);
                        break;
                    }
                }
            }
            else if (m_currentClothingLocation == AnimalAccessoryAttachPoint.Back && m_accessoryBody != null && m_accessoryBody.accDef.defName != "-1")
            {
                for (int i = 0; i < m_purchaseables.Count; i++)
                {
                    if (m_purchaseables[i].ShopData.m_animalAccessoryDef == m_accessoryBody.accDef)
                    {
                        SetSelectedItem(m_purchaseables[i]);
                        break;
                    }
                }
            }
            else if (m_currentClothingLocation == AnimalAccessoryAttachPoint.Feet  && m_accessoryFeet != null && m_accessoryFeet.accDef.defName != "-1")
            {
                for (int i = 0; i < m_purchaseables.Count; i++)
                {
                    if (m_purchaseables[i].ShopData.m_animalAccessoryDef == m_accessoryFeet.accDef)
                    {
                        SetSelectedItem(m_purchaseables[i]);
                        break;
                    }
                }
            }
        }

        if (m_currentPowerup != m_desiredPowerup)
        {
            ResetItemPreviewed();
            m_currentPowerup = m_desiredPowerup;
        }

        // Details show for any previewed item other than eyes and patterns; eyes and patterns show
        // them only while still locked.
        bool _normalItemPreviewed = m_itemPreviewed != null && m_itemPreviewed.ShopData.m_type != DataHolder_Shop.EType.EYE && m_itemPreviewed.ShopData.m_type != DataHolder_Shop.EType.PATTERN;
        bool _eyeOrPatternPreviewed = m_itemPreviewed != null && IsUnlocked() == false && (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.EYE || m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.PATTERN);
        SharedData.SetActiveUI(m_itemDetails, _normalItemPreviewed || _eyeOrPatternPreviewed);

        // Only the grid of the current clothing slot stays active; with location All, all three
        // clothing grids are hidden.
        SharedData.SetActiveUI(m_gridClothingHead.gameObject, m_currentClothingLocation == AnimalAccessoryAttachPoint.Head);
        SharedData.SetActiveUI(m_gridClothingBody.gameObject, m_currentClothingLocation == AnimalAccessoryAttachPoint.Back);
        SharedData.SetActiveUI(m_gridClothingFeet.gameObject, m_currentClothingLocation == AnimalAccessoryAttachPoint.Feet);

        // SET DESCRIPTION
        SetDescription();
    }

    /// <summary>
    /// Does nothing without a preview. The name is re-localized only when its key changes. The
    /// description is re-localized every call because the locked case rewrites the label text
    /// afterwards.
    /// </summary>
    private void SetDescription()
    {
        if (m_itemPreviewed == null)
        {
            return;
        }

        bool isUnlocked = IsUnlocked();
        if (m_itemName.key != m_itemPreviewed.ShopData.m_locName)
        {
            m_itemName.key = m_itemPreviewed.ShopData.m_locName;
            m_itemName.Localize();
        }

        if (isUnlocked == true)
        {
            m_itemDescription.key = m_itemPreviewed.ShopData.m_locDescription;
            m_itemDescription.Localize();
            // Localize writes the label, so reading the label back gives the localized
            // description; for unlocked items this equals the output and the write below is
            // skipped.
            m_description = m_itemDescriptionLabel.text;
            m_descriptionOutput = m_description;
        }
        else
        {
            m_itemDescription.key = "locked_desc";
            m_itemDescription.Localize();
            m_description = m_itemDescriptionLabel.text;
            // The localized "locked_desc" text is used as a format string, and any {0} placeholder
            // in it receives SharedData.FormatNumber of the item's m_heightToUnlock.
            m_descriptionOutput = string.Format(m_description, SharedData.FormatNumber(m_itemPreviewed.ShopData.m_heightToUnlock));
        }

        if (m_itemDescriptionLabel.text != m_descriptionOutput)
        {
            m_itemDescriptionLabel.text = m_descriptionOutput;
        }

        bool isPowerup = m_itemPreviewed != null && m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP;
        bool isClothing = m_itemPreviewed != null && m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING;
        // The description line is shown for powerups and for clothing that is still locked; for
        // unlocked clothing, eyes and patterns it is hidden.
        bool descriptionActive = (isClothing == true && isUnlocked == false) || isPowerup;
        SharedData.SetActiveUI(m_itemDescription.gameObject, descriptionActive);
    }

    /// <summary>
    /// Saves the pattern ID before applying it to the animal, so InitColor and Heartbeat read the
    /// new ID afterwards.
    /// </summary>
    public void SetPattern(int InID)
    {
        Core.StatManager.SavePatternID(InID);
        Core.GameManager.ObjectManager.Player.m_animalObject.SetPatternWithIndex(InID);
    }

    public void SetEye(int InID)
    {
        Core.StatManager.ExternalSaveEyeID(InID);
        Core.GameManager.ObjectManager.Player.m_animalObject.SetEyeWithIndex(InID);
    }

    /// <summary>
    /// When the strip rests on a picker, that picker is returned and TweenBlob plays only if it
    /// differs from the cached one. When nothing is centered, the strip snaps to the child at the
    /// saved colour ID. The PATTERN case needs a previewed item, because its colour is saved per
    /// pattern.
    /// </summary>
    private UI_ColorPicker AvatarColorPicker(NGUI_CenterOnChild InCenterChild, UI_ColorPicker InColorPicker, StatManager.EColors InAvatarEnum)
    {
        GameObject avatarObject = InCenterChild.centeredObject;
        UI_ColorPicker picker = InColorPicker;
        if (avatarObject != null)
        {
            UI_ColorPicker newPicker = avatarObject.GetComponent<UI_ColorPicker>();
            if (newPicker != null && picker != newPicker)
            {
                newPicker.TweenBlob();
                picker = newPicker;
            }
        }
        else
        {
        if (InAvatarEnum == StatManager.EColors.MAIN)
        {
            UIGrid grid = m_avatarColorPickerGridL;

            int colorID = Core.StatManager.GetColor(null, StatManager.EColors.MAIN);
            Transform child = GetChild(grid, colorID);
                Core.GameManager.ObjectManager.Menu.m_uiAvatarCenterOnChildL.CenterOn(child, true);
        }
        else if (InAvatarEnum == StatManager.EColors.SECONDARY)
        {
            UIGrid grid = m_avatarColorPickerGridR;

            int colorID = Core.StatManager.GetColor(null, StatManager.EColors.SECONDARY);
            Transform child = GetChild(grid, colorID);
            m_uiAvatarCenterOnChildR.CenterOn(child, true);
        }
        else if (InAvatarEnum == StatManager.EColors.PATTERN && m_itemPreviewed != null)
        {
            UIGrid grid = m_patternColorPickerGridL;

            int colorID = Core.StatManager.GetColor(m_itemPreviewed.ShopData, StatManager.EColors.PATTERN);
            Transform child = GetChild(grid, colorID);
            m_uiPatternCenterOnChildL.CenterOn(child, true);
        }
        }

        return picker;
    }

    /// <summary>
    /// When the strip rests on a picker, that picker is returned and TweenBlob plays only if it
    /// differs from the cached one. When nothing is centered and an item is previewed, the strip
    /// snaps to that eye item's saved colour index.
    /// </summary>
    private UI_ColorPicker EyeColorPicker(NGUI_CenterOnChild InCenterChild, UI_ColorPicker InColorPicker)
    {
        GameObject avatarObject = InCenterChild.centeredObject;
        UI_ColorPicker picker = InColorPicker;
        if (avatarObject != null)
        {
            UI_ColorPicker newPicker = avatarObject.GetComponent<UI_ColorPicker>();
            if (newPicker != null && picker != newPicker)
            {
                picker = newPicker;
                newPicker.TweenBlob();
            }
        }
        else if (m_itemPreviewed != null)
        {
            UIGrid grid = m_eyeColorPickerGridL;

            int colorID = Core.StatManager.GetColor(m_itemPreviewed.ShopData, StatManager.EColors.EYE);
            Transform child = GetChild(grid, colorID);
            m_uiEyeCenterOnChildL.CenterOn(child, true);
        }

        return picker;
    }

    /// <summary>
    /// When nothing is centered, both strips of the previewed item's slot are snapped to that
    /// item's saved main and secondary colour indexes, whichever strip was asked about. InAccEnum
    /// does not change that choice.
    /// </summary>
    private UI_ColorPicker AccessoryColorPicker(NGUI_CenterOnChild InCenterChild, UI_ColorPicker InColorPicker, StatManager.EColors InAccEnum)
    {
        GameObject accObject = InCenterChild.centeredObject;
        UI_ColorPicker picker = InColorPicker;
        if (accObject != null)
        {
            UI_ColorPicker newPicker = accObject.GetComponent<UI_ColorPicker>();
            if (newPicker != null && picker != newPicker)
            {
                newPicker.TweenBlob();
                picker = newPicker;
            }
        }
        else if (m_itemPreviewed != null)
        {
            if (m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Head)
            {
                UIGrid grid = m_accessoryHeadColorPickerGridL;
                int colorID = Core.StatManager.GetColor(m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_MAIN);
                Transform child = GetChild(grid, colorID);
                m_uiAccessoryHeadCenterOnChildL.CenterOn(child, true);

                grid = m_accessoryHeadColorPickerGridR;
                colorID = Core.StatManager.GetColor(m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                child = GetChild(grid, colorID);
                m_uiAccessoryHeadCenterOnChildR.CenterOn(child, true);
            }
            else if (m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Back)
            {
                UIGrid grid = m_accessoryBodyColorPickerGridL;
                int colorID = Core.StatManager.GetColor(m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_MAIN);
                Transform child = GetChild(grid, colorID);
                m_uiAccessoryBodyCenterOnChildL.CenterOn(child, true);

                grid = m_accessoryBodyColorPickerGridR;
                colorID = Core.StatManager.GetColor(m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                child = GetChild(grid, colorID);
                m_uiAccessoryBodyCenterOnChildR.CenterOn(child, true);
            }
            else if (m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Feet)
            {
                UIGrid grid = m_accessoryFeetColorPickerGridL;
                int colorID = Core.StatManager.GetColor(m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_MAIN);
                Transform child = GetChild(grid, colorID);
                m_uiAccessoryFeetCenterOnChildL.CenterOn(child, true);

                grid = m_accessoryFeetColorPickerGridR;
                colorID = Core.StatManager.GetColor(m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                child = GetChild(grid, colorID);
                m_uiAccessoryFeetCenterOnChildR.CenterOn(child, true);
            }
        }

        return picker;
    }

    /// <summary>
    /// Saves the previewed item as not equipped and clears the preview.
    /// </summary>
    public void UnEquipItem()
    {
        if (m_itemPreviewed != null)
        {
            Core.StatManager.ExternalSaveShopDataIsEquipped(m_itemPreviewed.ShopData, false);
            ResetItemPreviewed();
        }
    }

    /// <summary>
    /// Steps the screen back one level, then calls Equip so saved equipment is attached again.
    /// Example: leaving the head slot with an unpurchased hat on first detaches the head accessory
    /// in UnequipPrior. If the hat was flagged equipped but unpurchased, the head items' equipped
    /// flags are cleared. Equip then re-attaches the saved head accessory by name.
    /// </summary>
    public void BtnClicked_Back()
    {
        if (m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation != AnimalAccessoryAttachPoint.All)
        {
            UnequipPrior(true, false);
            m_desiredClothingLocation = AnimalAccessoryAttachPoint.All;
        }
        else if (m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS)
        {
            // A powerup object that is unpurchased, not saved as equipped, or at 0 uses is removed
            // before leaving, so only usable powerups stay on the player.
            if (m_currentPowerup == DataHolder_Shop.EPowerupType.JETPACK)
            {
                if (Core.GameManager.ObjectManager.Player.Jetpack != null)
                {
                    Powerup p = Core.GameManager.ObjectManager.Player.Jetpack.GetComponent<Powerup>();
                    bool shopDataPurchased = Core.StatManager.ExternalGetShopDataIsPurchased(p.ShopData);
                    bool shopDataEquipped = Core.StatManager.ExternalGetShopDataIsEquipped(p.ShopData);

                    int uses = (int)Core.StatManager.GetPowerupUses(p.ShopData);
                    if (shopDataPurchased == false || uses == 0 || shopDataEquipped == false)
                    {
                        ResetJetpack();
                    }
                }
            }
            else if (m_currentPowerup == DataHolder_Shop.EPowerupType.MAGNET)
            {
                if (Core.GameManager.ObjectManager.Player.Magnet != null)
                {
                    Powerup p = Core.GameManager.ObjectManager.Player.Magnet.GetComponent<Powerup>();
                    bool shopDataPurchased = Core.StatManager.ExternalGetShopDataIsPurchased(p.ShopData);
                    bool shopDataEquipped = Core.StatManager.ExternalGetShopDataIsEquipped(p.ShopData);

                    int uses = (int)Core.StatManager.GetPowerupUses(p.ShopData);
                    if (shopDataPurchased == false || uses == 0 || shopDataEquipped == false)
                    {
                        ResetMagnet();
                    }
                }
            }
            else if (m_currentPowerup == DataHolder_Shop.EPowerupType.SHIELD && Core.GameManager.ObjectManager.Player.Shield != null)
            {
                Powerup p = Core.GameManager.ObjectManager.Player.Shield.GetComponent<Powerup>();
                bool shopDataPurchased = Core.StatManager.ExternalGetShopDataIsPurchased(p.ShopData);
                bool shopDataEquipped = Core.StatManager.ExternalGetShopDataIsEquipped(p.ShopData);

                int uses = (int)Core.StatManager.GetPowerupUses(p.ShopData);
                if (shopDataPurchased == false || uses == 0 || shopDataEquipped == false)
                {
                    ResetShield();
                }
            }

            // From a single powerup type the screen returns to the powerup list; from the list
            // itself (any other value) it returns to the top-level category.
            if (m_currentPowerup == DataHolder_Shop.EPowerupType.JETPACK  || 
                m_currentPowerup == DataHolder_Shop.EPowerupType.MAGNET   || 
                m_currentPowerup == DataHolder_Shop.EPowerupType.SHIELD)
            {
                m_desiredPowerup = DataHolder_Shop.EPowerupType.UNASSIGNED;
            }
            else
            {
                m_desiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
            }
        }
        else if (m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR)
        {
            m_desiredCustomize = DataHolder_Shop.EShopCustomize.UNASSIGNED;
            m_desiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
        }
        else if (m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize != DataHolder_Shop.EShopCustomize.UNASSIGNED)
        {
            m_desiredCustomize = DataHolder_Shop.EShopCustomize.UNASSIGNED;
        }
        else if (m_currentCategory != DataHolder_Shop.EShopCategory.UNASSIGNED)
        {
            m_desiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
        }

        Equip();
    }

    /// <summary>
    /// Only drops the reference; no equipment or saved flag changes here.
    /// </summary>
    public void ResetItemPreviewed()
    {
        m_itemPreviewed = null;
    }

    public void ResetAccessory(AnimalAccessoryAttachPoint InAttachPoint)
    {
        Core.GameManager.ObjectManager.Player.m_animalObject.ClearAccessories(InAttachPoint);
    }

    /// <summary>
    /// Attaches by defID, then reads back the accessory now on that slot and applies the item's
    /// saved main (index 0, palette 1) and secondary (index 1, palette 2) colours. A null def does
    /// nothing. The attachment is saved only when a preview exists and is purchased, so the Equip
    /// pass at start-up, with no preview, does not rewrite it.
    /// </summary>
    public void EquipAccessory(DataHolder_Shop.ShopData InShopData)
    {
        AnimalAccessoryDef animalAccessoryDef = InShopData.m_animalAccessoryDef;
        if (animalAccessoryDef != null)
        {
            Core.GameManager.ObjectManager.Player.m_animalObject.AttachAccessoryWithID(animalAccessoryDef.defID);
            if (animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Head)
            {
                m_accessoryHeadShopData = InShopData;
                m_accessoryHead = Core.GameManager.ObjectManager.Player.m_animalObject.GetAttachedAccessoryOnAttachPoint(animalAccessoryDef.attachPoint);
                int colorID = Core.StatManager.GetColor(m_accessoryHeadShopData, StatManager.EColors.ACCESSORY_MAIN);
                Color color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[colorID];
                m_accessoryHead.SetColor(0, color);

                colorID = Core.StatManager.GetColor(m_accessoryHeadShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[colorID];
                m_accessoryHead.SetColor(1, color);
            }
            else if (animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Back)
            {
                m_accessoryBodyShopData = InShopData;
                m_accessoryBody = Core.GameManager.ObjectManager.Player.m_animalObject.GetAttachedAccessoryOnAttachPoint(animalAccessoryDef.attachPoint);
                int colorID = Core.StatManager.GetColor(m_accessoryBodyShopData, StatManager.EColors.ACCESSORY_MAIN);
                Color color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[colorID];
                m_accessoryBody.SetColor(0, color);

                colorID = Core.StatManager.GetColor(m_accessoryBodyShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[colorID];
                m_accessoryBody.SetColor(1, color);
            }
            else if (animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Feet)
            {
                m_accessoryFeetShopData = InShopData;
                m_accessoryFeet = Core.GameManager.ObjectManager.Player.m_animalObject.GetAttachedAccessoryOnAttachPoint(animalAccessoryDef.attachPoint);
                int colorID = Core.StatManager.GetColor(m_accessoryFeetShopData, StatManager.EColors.ACCESSORY_MAIN);
                Color color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[colorID];
                m_accessoryFeet.SetColor(0, color);

                colorID = Core.StatManager.GetColor(m_accessoryFeetShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                color = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[colorID];
                m_accessoryFeet.SetColor(1, color);
            }

            if (m_itemPreviewed != null)
            {
                // The purchase test reads the previewed item, which is the item being equipped
                // when this is reached from EquipItem.
                if (IsPurchased())
                {
                    Core.StatManager.ExternalSaveAccessoryAttached(animalAccessoryDef.defName, animalAccessoryDef.attachPoint);
                }
            }
        }
    }

    /// <summary>
    /// Reports the percentage of enabled shop items that are unlocked as progress on the
    /// AJ_Keymaster achievement.
    /// </summary>
    private void Achievement_AllItemsUnlocked()
    {
        // Example: 80 enabled entries, 60 of them unlocked, give per = 60 / 80 * 100 = 75.
        int unlocked = 0;
        int enabled = 0;
        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; i++)
        {
            DataHolder_Shop.ShopData shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];
            if (shopData.m_enabled == true)
            {
                enabled++;
            }

            // Every entry not counted as unlocked is logged, including disabled ones.
            if (shopData.m_enabled == true && Core.StatManager.ExternalGetShopDataIsUnlocked(shopData))
            {
                unlocked++;
            }
            else
            {
                Debug.Log("not unlocked: " + shopData.m_locName + " id: " + shopData.m_id);
            }
        }
        // Only enabled items count, toward both unlocked and enabled. With zero enabled items the
        // float division gives NaN rather than throwing.
        float per = ((float)unlocked / (float)enabled) * 100;
        Core.GCManager.SubmitAchievement(per, "AJ_Keymaster");
    }

    /// <summary>
    /// Each achievement is submitted at 100 when all three listed shop entries are saved as
    /// equipped; it runs on start-up and on each Play press.
    /// </summary>
    public void Achievements_Equipped()
    {
        if (Core.StatManager.ExternalGetShopDataIsEquipped(44) && Core.StatManager.ExternalGetShopDataIsEquipped(52) && Core.StatManager.ExternalGetShopDataIsEquipped(59))
        {
            Core.GCManager.SubmitAchievement(100, "AJ_LockedAndLoaded");
        }
        if (Core.StatManager.ExternalGetShopDataIsEquipped(27) && Core.StatManager.ExternalGetShopDataIsEquipped(68) && Core.StatManager.ExternalGetShopDataIsEquipped(19))
        {
            Core.GCManager.SubmitAchievement(100, "AJ_ReadyForDuty");
        }
        if (Core.StatManager.ExternalGetShopDataIsEquipped(30) && Core.StatManager.ExternalGetShopDataIsEquipped(70) && Core.StatManager.ExternalGetShopDataIsEquipped(20))
        {
            Core.GCManager.SubmitAchievement(100, "AJ_GiddyUp");
        }
        if (Core.StatManager.ExternalGetShopDataIsEquipped(31) && Core.StatManager.ExternalGetShopDataIsEquipped(13) && Core.StatManager.ExternalGetShopDataIsEquipped(63))
        {
            Core.GCManager.SubmitAchievement(100, "AJ_SantasHelper");
        }
        if (Core.StatManager.ExternalGetShopDataIsEquipped(35) && Core.StatManager.ExternalGetShopDataIsEquipped(66) && Core.StatManager.ExternalGetShopDataIsEquipped(67))
        {
            Core.GCManager.SubmitAchievement(100, "AJ_RocketRoo");
        }
    }

    /// <summary>
    /// Ignored while a picture is being taken. Otherwise it switches state, starts a new play
    /// session, sends an analytics event, fills the HUD friend list, clears toasts and submits
    /// achievements. Local leaderboard players are added with the last argument false, and buddy
    /// and player lists with true, only while logged in.
    /// </summary>
    public void BtnClicked_Play()
    {
        if (Core.GameManager.TakingPicture)
        {
            return;
        }

        bool showTutorial = Core.StatManager.GetTutorial() == false;
        if (showTutorial)
        {
            // Closing the tutorial calls this again, and that call starts the run.
            Core.GameManager.ObjectManager.TopBar.ShowTutorial();
            return;
        }
        Core.StatManager.SetState(StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY);
        Core.StatManager.NewPlaySession();

        Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.APP, "playsession"); 

        for (int i = 0; i < Core.StatManager.LocalLeaderboardPlayers.Count; i++)
        {
            StatManager.LocalLeaderboardPlayer lbPlayer = Core.StatManager.LocalLeaderboardPlayers[i];
            Core.GameManager.ObjectManager.HUD.AddFriend(lbPlayer.m_name, lbPlayer.m_score, false);
        }

        if (Core.AnimalJamManager.IsLoggedIn)
        {
            for (int i = 0; i < Core.AnimalJamManager.m_ajBuddies.Count; i++)
            {
                AnimalJamManager.AJBuddy ajBuddy = Core.AnimalJamManager.m_ajBuddies[i];
                Core.GameManager.ObjectManager.HUD.AddFriend(ajBuddy.m_name, ajBuddy.m_score, true);
            }
            for (int i = 0; i < Core.AnimalJamManager.m_ajPlayers.Count; i++)
            {
                AnimalJamManager.AJPlayer ajPlayer = Core.AnimalJamManager.m_ajPlayers[i];
                Core.GameManager.ObjectManager.HUD.AddFriend(ajPlayer.m_name, ajPlayer.m_score, true);
            }
        }

        Core.GameManager.ObjectManager.Toast.ClearToasts();

        Achievements_Equipped();
        Achievement_AllItemsUnlocked();
    }

    /// <summary>
    /// Stores the input's current text as the saved name.
    /// </summary>
    public void OnSubmit_NameChange()
    {
        Core.StatManager.SetName(m_inputName.text);
    }

    /// <summary>
    /// Every registered purchaseable is reset before the preview moves. A null argument only clears
    /// the preview and strips. Otherwise the new item is equipped, with its own Purchased value
    /// passed as NewItemIsPurchased.
    /// </summary>
    public void SetSelectedItem(UI_ShopPurchaseable InShopPurchaseable)
    {
        UpdatePurchaseables();
        m_itemPreviewed = InShopPurchaseable;
        // Each item has its own saved colours: the shared strips snap to the new item's again.
        foreach (NGUI_CenterOnChild strip in new NGUI_CenterOnChild[] { m_uiAccessoryHeadCenterOnChildL, m_uiAccessoryHeadCenterOnChildR, m_uiAccessoryBodyCenterOnChildL, m_uiAccessoryBodyCenterOnChildR, m_uiAccessoryFeetCenterOnChildL, m_uiAccessoryFeetCenterOnChildR, m_uiEyeCenterOnChildL, m_uiPatternCenterOnChildL })
        {
            strip.centeredObject = null;
        }
        if (m_itemPreviewed != null)
        {
            EquipItem(InShopPurchaseable.Purchased);
        }
    }

    /// <summary>
    /// Requires a preview to be set, since EquipItem reads m_itemPreviewed.ShopData directly.
    /// </summary>
    public void ExternalEquipItem(bool NewItemIsPurchased)
    {
        EquipItem(NewItemIsPurchased);
    }

    /// <summary>
    /// By the time UnequipPrior runs, m_itemPreviewed is already the new item, so it clears the
    /// slot or powerup type the new item is about to occupy. The equipped flag is saved as the
    /// item's purchase state. Example: previewing an unpurchased hat attaches it but saves it as
    /// not equipped.
    /// </summary>
    private void EquipItem(bool NewItemIsPurchased)
    {
        UnequipPrior(false, NewItemIsPurchased);

        if (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING)
        {
            EquipAccessory(m_itemPreviewed.ShopData);
        }
        else if (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP)
        {
            EquipPowerup(m_itemPreviewed.ShopData);
        }

        Core.StatManager.ExternalSaveShopDataIsEquipped(m_itemPreviewed.ShopData, IsPurchased());
    }

    /// <summary>
    /// Removes any existing object of the same powerup type first, so the player carries at most
    /// one of each.
    /// </summary>
    private void EquipPowerup(DataHolder_Shop.ShopData InShopData)
    {
        if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
        {
            ResetJetpack();
            SetupPowerup(InShopData, "Jetpack");
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
        {
            ResetMagnet();
            SetupPowerup(InShopData, "Magnet");
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
        {
            ResetShield();
            SetupPowerup(InShopData, "Shield");
        }
    }

    /// <summary>
    /// The info entry is taken from the type's list at the item's m_index, so m_index must be a
    /// valid position there. Other powerup types, and null data, return without creating anything.
    /// </summary>
    private void SetupPowerup(DataHolder_Shop.ShopData InShopData, string InName)
    {
        if (InShopData == null)
        {
            return;
        }

        GameObject go = null;
        DataHolder_Powerups.PowerupsInfo info = null;
        if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
        {
            info = Core.GameManager.ObjectManager.DataHolderPowerups.m_powerupBoosts[InShopData.m_index];
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
        {
            info = Core.GameManager.ObjectManager.DataHolderPowerups.m_powerupMagnets[InShopData.m_index];
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
        {
            info = Core.GameManager.ObjectManager.DataHolderPowerups.m_powerupShields[InShopData.m_index];
        }
        else
        {
            return;
        }

        if (info.m_prefabInfo != null)
        {
            go = SharedData.Instance(info.m_prefabInfo) as GameObject;
        }
        else
        {
            go = new GameObject();
        }

        go.name = InName;
        // Searches the player's hierarchy for the child named by m_powerupAttachment; a missing
        // one is logged and the object is parented to null.
        Transform attachment = Core.GameManager.ObjectManager.Player.transform.FindChildByName(InShopData.m_powerupAttachment, false);
        if (attachment == null)
        {
            Debug.LogError("Unable to find attachment: " + InShopData.m_powerupAttachment);
        }

        go.transform.parent        = attachment;
        // Scale, offset and rotation come from the powerup info, applied in the attachment's local
        // space.
        go.transform.localScale    = info.m_scale;
        go.transform.localPosition = info.m_offset;
        go.transform.localEulerAngles = info.m_rotation;
        Powerup powerup = go.GetComponent<Powerup>();
        powerup.ShopData = InShopData;

        // The visual model is loaded by resource name and instantiated under the powerup object.
        GameObject tmpObject = SharedData.Load(info.m_resourceName) as GameObject;
        tmpObject = SharedData.Instance(tmpObject) as GameObject;
        Renderer[] skins = tmpObject.gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < skins.Length; i++)
        {
            // sharedMaterial is the material asset itself, so these tints apply to every renderer
            // that shares it, not to a per-object copy.
            skins[i].sharedMaterial.SetColor("_RedColor", info.m_colorR);
            skins[i].sharedMaterial.SetColor("_GreenColor", info.m_colorG);
        }

        tmpObject.transform.parent        = go.transform;
        tmpObject.transform.localPosition = SharedData.Zero;
        tmpObject.transform.localRotation = SharedData.Identity;
        tmpObject.transform.localScale    = SharedData.One;

        // Brings the new object onto its parent attachment's layer.
        go.transform.SetLayer(go.transform.parent.gameObject.layer);
        // Registers the object with the player and stores the shop data on the registered powerup
        // as well.
        if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
        {
            Core.GameManager.ObjectManager.Player.SetJetpack(go.GetComponent<Powerup_Jetpack>());
            Core.GameManager.ObjectManager.Player.Jetpack.ShopData = InShopData;
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
        {
            Core.GameManager.ObjectManager.Player.SetMagnet(go.GetComponent<Powerup_Magnet>());
            Core.GameManager.ObjectManager.Player.Magnet.ShopData = InShopData;
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
        {
            Core.GameManager.ObjectManager.Player.SetShield(go.GetComponent<Powerup_Shield>());
            Core.GameManager.ObjectManager.Player.Shield.ShopData = InShopData;
        }
    }

    /// <summary>
    /// Acts on the current preview. From Back, a previewed item that is unlocked and purchased is
    /// kept. Otherwise the preview's powerup or clothing slot is cleared on the model. Equipped
    /// flags are then cleared for its whole group when the new item is purchased, or when the
    /// preview is equipped but unpurchased. The group is the same powerup type, the same clothing
    /// attach point, every pattern, or every eye.
    /// </summary>
    public void UnequipPrior(bool InBack, bool NewItemIsPurchased)
    {
        if (m_itemPreviewed == null)
        {
            return;
        }

        if (InBack && IsUnlockedAndPurchased())
        {
            return;
        }

        if (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP)
        {
            if (m_itemPreviewed.ShopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
            {
                ResetJetpack();
            }

            if (m_itemPreviewed.ShopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
            {
                ResetMagnet();
            }

            if (m_itemPreviewed.ShopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
            {
                ResetShield();
            }
        }

        if (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING)
        {
            ResetAccessory(m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint);
        }

        if (NewItemIsPurchased || (m_itemPreviewed.Equipped && m_itemPreviewed.Purchased == false))
        {
            for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; i++)
            {
                DataHolder_Shop.ShopData shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];
                if (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP && shopData.m_type == m_itemPreviewed.ShopData.m_type && m_itemPreviewed.ShopData.m_powerupType == shopData.m_powerupType)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(shopData, false);
                }
                if (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING && shopData.m_type == m_itemPreviewed.ShopData.m_type && m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint == shopData.m_animalAccessoryDef.attachPoint)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(shopData, false);
                }
                if (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.PATTERN && shopData.m_type == m_itemPreviewed.ShopData.m_type)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(shopData, false);
                }
                if (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.EYE && shopData.m_type == m_itemPreviewed.ShopData.m_type)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(shopData, false);
                }

                if (m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING && shopData.m_type == m_itemPreviewed.ShopData.m_type && m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint == shopData.m_animalAccessoryDef.attachPoint)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(shopData, false);
                }
            }
        }
    }

    /// <summary>
    /// Calls Reset on every registered purchaseable, in registration order.
    /// </summary>
    public void UpdatePurchaseables()
    {
        for (int i = 0; i < m_purchaseables.Count; i++)
        {
            m_purchaseables[i].Reset();
        }
    }

    /// <summary>
    /// Adds 1000 gems through StatManager.
    /// </summary>
    public void Debug_AddGems()
    {
        Core.StatManager.ExternalAddGems(1000);
    }

    /// <summary>
    /// Unlocks every shop entry, enabled or not, that is still locked.
    /// </summary>
    public void Debug_UnlockAll()
    {
        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; i++)
        {
            DataHolder_Shop.ShopData shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];
            if (Core.StatManager.ExternalGetShopDataIsUnlocked(shopData) == false)
            {
                Core.StatManager.SetShopDataIsUnlocked(shopData);
            }
        }
    }

    /// <summary>
    /// The coroutine runs on this component, so Unity stops it if this object is deactivated or
    /// destroyed.
    /// </summary>
    public void BtnClicked_Screenshot()
    {
        StartCoroutine(Core.GameManager.Screenshot());
    }

    /// <summary>
    /// Loads the scene named "Education".
    /// </summary>
    public void BtnClicked_Education()
    {
        SharedData.LoadLevel("Education");
    }

    /// <summary>
    /// Adds the negative of the current gem count to bring it to zero before deleting the save.
    /// Example: 350 gems are offset by adding -350.
    /// </summary>
    public void Debug_DeleteSave()
    {
        Core.StatManager.ExternalAddGems(-(int)Core.StatManager.GetGems());
        Core.StatManager.ExternalDelete();
    }

    /// <summary>
    /// Only acts when a head accessory is held. It detaches it, drops the reference and saves
    /// "_none" as the head attachment, so Equip attaches no saved head accessory.
    /// </summary>
    public void ResetClothingHead()
    {
        if (m_accessoryHead != null)
        {
            ResetAccessory(AnimalAccessoryAttachPoint.Head);
            m_accessoryHead = null;
            Core.StatManager.ExternalSaveAccessoryAttached("_none", AnimalAccessoryAttachPoint.Head);
        }
    }

    public void ResetClothingBack()
    {
        if (m_accessoryBody != null)
        {
            ResetAccessory(AnimalAccessoryAttachPoint.Back);
            m_accessoryBody = null;
            Core.StatManager.ExternalSaveAccessoryAttached("_none", AnimalAccessoryAttachPoint.Back);
        }
    }

    public void ResetClothingFeet()
    {
        if (m_accessoryFeet != null)
        {
            ResetAccessory(AnimalAccessoryAttachPoint.Feet);
            m_accessoryFeet = null;
            Core.StatManager.ExternalSaveAccessoryAttached("_none", AnimalAccessoryAttachPoint.Feet);
        }
    }

    /// <summary>
    /// Applies and saves pattern ID 0.
    /// </summary>
    public void ResetPattern()
    {
        SetPattern(0);
    }

    /// <summary>
    /// Only asks the player to reset when a jetpack exists; the magnet and shield versions below do
    /// the same.
    /// </summary>
    public void ResetJetpack()
    {
        if (Core.GameManager.ObjectManager.Player.Jetpack != null)
        {
            Core.GameManager.ObjectManager.Player.ResetJetpack();
        }
    }

    public void ResetMagnet()
    {
        if (Core.GameManager.ObjectManager.Player.Magnet != null)
        {
            Core.GameManager.ObjectManager.Player.ResetMagnet();
        }
    }

    public void ResetShield()
    {
        if (Core.GameManager.ObjectManager.Player.Shield != null)
        {
            Core.GameManager.ObjectManager.Player.ResetShield();
        }
    }

    private bool IsEquipped()
    {
        return m_itemPreviewed != null && m_itemPreviewed.Equipped;
    }

    /// <summary>
    /// False when nothing is previewed; the same holds for IsEquipped and IsPurchased.
    /// </summary>
    private bool IsUnlocked()
    {
        return m_itemPreviewed != null && m_itemPreviewed.Unlocked;
    }

    private bool IsPurchased()
    {
        return m_itemPreviewed != null && m_itemPreviewed.Purchased;
    }

    /// <summary>
    /// Same result as IsUnlocked() &amp;&amp; IsPurchased(); false with no preview.
    /// </summary>
    private bool IsUnlockedAndPurchased()
    {
        bool unlocked = m_itemPreviewed != null && m_itemPreviewed.Unlocked;
        bool purchased = m_itemPreviewed != null && m_itemPreviewed.Purchased;
        return unlocked && purchased;
    }

    public void BtnClicked_GameCircle()
    {
        Debug.Log("BtnClicked_GameCircle");
        Core.GCManager.OpenGameCircle();
    }

    /// <summary>
    /// The enum is incremented without a bound; ChangeMode wraps it. Example with five modes:
    /// EXTREME (4) becomes 5, which is not below the count, so it wraps to JUMP.
    /// </summary>
    public void BtnClicked_ModeNext()
    {
        m_modeIdx++;
        ChangeMode();
    }

    /// <summary>
    /// Example with five modes: JUMP (0) becomes -1, and ChangeMode turns it into 4, the last mode.
    /// </summary>
    public void BtnClicked_ModePrev()
    {
        m_modeIdx--;
        ChangeMode();
    }

    private void ChangeMode()
    {
        // Wraps forward: stepping past the last mode returns to JUMP instead of clamping at the
        // end.
        if ((int)m_modeIdx >= m_modeSelect.m_modes.Count)
        {
            m_modeIdx = EModeType.JUMP;
        }

        // Wraps backward: stepping below 0 lands on the last configured mode.
        if ((int)m_modeIdx < 0)
        {
            m_modeIdx = (EModeType)(m_modeSelect.m_modes.Count - 1);
        }

        m_modeIdx = (EModeType)Mathf.Clamp((int)m_modeIdx, 0, m_modeSelect.m_modes.Count - 1);
        // The name and description labels take their keys from the selected entry and are
        // re-localized at once.
        m_modeSelect.m_modeNameLoc.key = m_modeSelect.m_modes[(int)m_modeIdx].m_modeNameLocKey;
        m_modeSelect.m_modeNameLoc.Localize();
        m_modeSelect.m_modeDescLoc.key = m_modeSelect.m_modes[(int)m_modeIdx].m_modeDescLocKey;
        m_modeSelect.m_modeDescLoc.Localize();

        m_modeSelect.m_modeNameLocPreview.key = m_modeSelect.m_modes[(int)m_modeIdx].m_modeNameLocKey;
        m_modeSelect.m_modeNameLocPreview.Localize();

        if (m_modeSelect.m_modeSprite != null)
        {
            m_modeSelect.m_modeSprite.spriteName = m_modeSelect.m_modes[(int)m_modeIdx].m_modeSpriteName;
        }
        m_modeSelect.m_modeSprite2.spriteName = m_modeSelect.m_modes[(int)m_modeIdx].m_modeSpriteName;
        // Saved on every change, so Initialize restores the same mode next time.
        Core.StatManager.SaveModeIndex((int)m_modeIdx);

        // Reads the mode back through ObjectManager.Menu. Only GEMS sets the player's remaining
        // time, to 120; other modes leave it as it was.
        EModeType type = Core.GameManager.ObjectManager.Menu.ModeIdx;
        if (type == EModeType.GEMS)
        {
            Core.GameManager.ObjectManager.Player.TimeRemaining = 120f;
        }

        // The leaderboard is reloaded after every mode change, including the one made by
        // Initialize.
        Core.StatManager.LoadLeaderboard();
    }
}
