/*
 * Stores the player's progress and settings through PlayerPrefsObscured and keeps a ten-slot local
 * leaderboard for each game mode. Every key goes through the private Load and Save helpers, which
 * put the device ID in front, and score keys also get the GetModeAdd prefix, so the menu's current
 * mode decides which set of values is read or written. The constructor sets the crypto key and
 * device lock, loads the leaderboard and gem count, then counts a bootup. ExternalSetScore adds a
 * finished run to the in-memory list, drops one row, writes the rows back and sorts the list with
 * the comparer for the mode. Shop, powerup, color and accessory state is read on demand from keys
 * built from shop item IDs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public class StatManager
{

	/// <summary>
	/// One leaderboard row. LoadLocalScores fills each field from per-mode, per-slot keys, and
	/// ExternalSetScore builds one from a finished run; changes to a row stay in memory until
	/// SaveScoreNames or ExternalSetScore writes them.
	/// </summary>
	public class LocalLeaderboardPlayer {
		public int m_gameModeGems;
		public float m_gameModeTime;
		public string m_name;
		public int m_score;
		public int m_revives;
		public int m_fans;
		public int m_springs;
		public int m_trampolines;
		public int m_cannons;
		public int m_rockets;
		public int m_jetpacks;
		public int m_shields;
		public int m_magnets;
		public int m_jetpacksPickup;
		public int m_shieldsPickup;
		public int m_magnetsPickup;
	}

	/// <summary>
	/// Orders shop items by ascending m_price and is used by ComparePrices.
	/// </summary>
	public class PriceComparer : IComparer<DataHolder_Shop.ShopData>
	{
		public int Compare(DataHolder_Shop.ShopData x, DataHolder_Shop.ShopData y)
		{
			// Two nulls compare equal, a null x sorts first and a null y sorts last, so m_price is
			// only read from non-null items.
			if (x == null)
			{
				if (y == null)
				{
					return 0; 
				}

				return -1;
			}
			else
			{
				if (y == null)
				{
					return 1;
				}
			}
			
			int _xPrice = x.m_price;
			int _yPrice = y.m_price;

			int _retVal = _xPrice.CompareTo(_yPrice);
			
			if (_retVal != 0)
			{
				return _retVal;
			}		


			return _xPrice.CompareTo(_yPrice);
		}
	}

	/// <summary>
	/// Sorts rows best-first, by descending m_gameModeGems in GEMS mode and by descending m_score
	/// otherwise. Comparing y to x gives the descending order: for scores 3000 and 5000,
	/// 5000.CompareTo(3000) is 1, so the 3000 row goes after.
	/// </summary>
	public class LeaderboardScoreComparer : IComparer<LocalLeaderboardPlayer> {
		public int Compare(LocalLeaderboardPlayer x, LocalLeaderboardPlayer y) {

            // The mode is read again on every comparison and falls back to JUMP when the object
            // manager or menu is missing, so sorting works before the menu exists.
            UI_Menu.EModeType _modeIdx = UI_Menu.EModeType.JUMP;
            if (Core.GameManager.ObjectManager != null && Core.GameManager.ObjectManager.Menu != null)
            {
                _modeIdx = Core.GameManager.ObjectManager.Menu.ModeIdx;
            }
			
			// Null rows sort after every non-null row, the reverse of PriceComparer; two nulls are
			// equal.
			if (y == null) {
				if (x == null) {
					return 0;
				}

				return -1;
			}
			else {
				if (x == null) {
					return 1;
				}
			}

			int _retVal = -1;
            if (_modeIdx == UI_Menu.EModeType.GEMS)
            {
                _retVal = y.m_gameModeGems.CompareTo(x.m_gameModeGems);
            }
            else
            {
                _retVal = y.m_score.CompareTo(x.m_score);
            }

			if (_retVal != 0) {
				return _retVal;
			}

            if (_modeIdx == UI_Menu.EModeType.GEMS)
            {
                return y.m_gameModeGems.CompareTo(x.m_gameModeGems);
            }
            else
			{
			    return y.m_score.CompareTo(x.m_score);
            }
		}
	}

	/// <summary>
	/// Sorts rows fastest-first by ascending m_gameModeTime, so 300 comes before 330, with null
	/// rows last. LoadLocalScores and ExternalSetScore use it only in SPEED mode.
	/// </summary>
	public class LeaderboardScoreComparerTime : IComparer<LocalLeaderboardPlayer>
	{
		public int Compare(LocalLeaderboardPlayer x, LocalLeaderboardPlayer y)
		{
			if (y == null)
			{
				if (x == null)
				{
					return 0;
				}

				return -1;
			}
			else
			{
				if (x == null)
				{
					return 1;
				}
			}

			int _retVal = x.m_gameModeTime.CompareTo(y.m_gameModeTime);

			if (_retVal != 0)
			{
				return _retVal;
			}

			return x.m_gameModeTime.CompareTo(y.m_gameModeTime);
		}
	}
	
	/// <summary>
	/// Default names for the ten leaderboard slots. LoadLocalScores indexes it with slot numbers 0
	/// to 9, so it needs at least ten entries.
	/// </summary>
	private string[] m_randomNames = {"Joey Jennifer", "Joey Josh", "Joey Joy", "Joey Jeff", 
		"Kangaroo Karen", "Kangaroo Kevin", "Kangaroo Kathleen", "Kangaroo Kris", 
		"Marsupial Mama", "King of Kangaroos" };
	
	/// <summary>
	/// Only stored by SetState and returned by LocalStateManager; nothing in this class checks or
	/// limits moves between these values.
	/// </summary>
	public enum ELocalStateManager
	{
		UNASSIGNED,
		MENU,
		TRANS_TO_MENU,
		TRANS_TO_GAMEPLAY,
		GAMEPLAY,
		PAUSED,
		RESULTS
	}

	private ELocalStateManager m_localStateManager;

	public string Scene;

	/// <summary>
	/// The member name is part of each color key built by GetColorName, so renaming a member makes
	/// colors saved under the old name fall back to their defaults.
	/// </summary>
	public enum EColors
	{
		MAIN = 0,
		SECONDARY = 1,
		PATTERN = 2,
		EYE = 3,
		ACCESSORY_MAIN = 4,
		ACCESSORY_SECONDARY = 5,
	}

	/// <summary>
	/// Words checked by IsSafeName. Each entry is lowercased at check time, so entries may be
	/// written in any case.
	/// </summary>
	private string[] m_nameFilter = new string[] {
		"address",
		"alcohol",
		"anal",
		"animaljam",
		"asshole",
		"beer",
		"bitch",
		"blowjob",
		"boner",
		"bong",
		"clit",
		"cocaine",
		"cock",
		"condom",
		"cum",
		"dick",
		"dildo",
		"drug",
		"ejaculate",
		"erect",
		"faggot",
		"fellatio",
		"fuck",
		"hump",
		"jackoff",
		"marijuana",
		"masturbate",
		"nationalgeographic",
		"nigger",
		"oral",
		"orgasm",
		"penis",
		"phonenumber",
		"porn",
		"pussy",
		"rape",
		"raping",
		"rapist",
		"sex",
		"shit",
		"stripclub",
		"stripper",
		"vagina",
		"virgin",
		"whore",
		"douchebag",
		"cunt",
		"piss",
		"cocksuckertit",
		"tit"
	};
	
	/// <summary>
	/// Returns false when the lowercased name contains any entry anywhere, even inside a longer
	/// word. An empty name contains no entry and returns true, and a null name throws at ToLower.
	/// </summary>
	public bool IsSafeName(string InName)
	{
		string _inNameLower = InName.ToLower();
		for (int _i = 0; _i < m_nameFilter.Length; ++_i)
		{
			string _nameToCheck = m_nameFilter[_i].ToLower();
			if (_inNameLower.Contains(_nameToCheck))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Base names of stored keys. The helpers add the device ID, and many callers add a mode
	/// prefix, slot number or shop item ID, so changing one of these strings leaves earlier saves
	/// unreadable under the new key.
	/// </summary>
	private string m_sGems = "m_sGems";
	private string m_sScore = "m_sScore";
	private string m_sTheme = "m_sTheme";
	private string m_sGameModeTime = "m_sGameModeTime";
	private string m_sGameModeGems = "m_sGameModeGems";
	private string m_sTutorialComplete = "m_sTutorialComplete";
	private string m_sShopEquipped = "m_sShopEquipped";
	private string m_sEye = "m_sEye";
	private string m_sPattern = "m_sPattern";
	private string m_sColor = "m_sColor";
	private string m_sPlayerName = "m_sPlayerName";
	private string m_sPowerupUses = "m_sPowerupUses";
	private string m_sShopUnlocked = "m_sShopUnlocked";
	private string m_sShopPurchased = "m_sShopPurchased";
	private string m_sAudioSfx = "m_sAudioSfx";
	private string m_sAudioMusic = "m_sAudioMusic";
	/// <summary>
	/// The stored key text has no trailing s, unlike the field names. Old saves depend on the
	/// string, not the field name.
	/// </summary>
	private string m_sJetpacks = "m_sJetpack";
	private string m_sMagnets = "m_sMagnet";
	private string m_sShields = "m_sShield";

	private string m_sJetpacksPickup = "m_sJetpacksPickup";
	private string m_sMagnetsPickup = "m_sMagnetsPickup";
	private string m_sShieldsPickup = "m_sShieldsPickup";
	private string m_sRevives = "m_sRevives";
	private string m_sFans = "m_sFans";
	private string m_sSprings = "m_sSprings";
	private string m_sTrampolines = "m_sTrampolines";
	private string m_sCannons = "m_sCannons";
	private string m_sRockets = "m_sRockets";
    private string m_sAnimalJamLoginName = "m_sAnimalJamLoginName";
    private string m_sAnimalJamLoginPassword = "m_sAnimalJamLoginPassword";
	private string m_sPlaySessions = "m_sPlaySessions";
	private string m_sBootups = "m_sBootups";
	private string m_sJoeyUnlocked = "m_sJoeyUnlocked";
	private string m_sJoeyTransfered = "m_sJoeyTransfered";
	private string m_sLoginPrompted = "m_sLoginPrompted";

	/// <summary>
	/// Cached gem total. LoadGems fills it and ExternalAddGems keeps it in step; after
	/// ExternalDelete, GetGems still returns the old value until LoadGems runs again.
	/// </summary>
	private ObscuredInt m_gems;
	public ObscuredInt JoeyCost = 5000;
    
    /// <summary>
    /// Set as the PlayerPrefsObscured crypto key in the constructor, before the first read or
    /// write.
    /// </summary>
    private readonly string SECRET_KEY = "YOUR_CRYPTO_KEY";
	/// <summary>
	/// Prefix of every key written through the helpers. Prefs saved under a different device
	/// identifier read back as defaults.
	/// </summary>
	private string m_deviceID;
	/// <summary>
	/// Holds ten rows after LoadLocalScores; ExternalSetScore adds an eleventh and then removes
	/// one. The LocalLeaderboardPlayers property returns this same list, so callers can change it
	/// directly.
	/// </summary>
	private List<LocalLeaderboardPlayer> m_localLeaderboardPlayers = new List<LocalLeaderboardPlayer>();
	private string m_sLastScoreSaved = "m_sLastScoreSaved";
	private string m_sModeIndex = "m_sModeIndex";

	private readonly ObscuredInt m_joeyHeightRequired = 1000;
	public List<LocalLeaderboardPlayer> LocalLeaderboardPlayers
	{
		get { return m_localLeaderboardPlayers; }
	}

	/// <summary>
	/// Returns a new list of the same item references sorted by PriceComparer, and leaves InDatas
	/// in its original order. List.Sort is not stable, so items with equal prices may come out in
	/// any order. A null InDatas throws at Count.
	/// </summary>
	public List<DataHolder_Shop.ShopData> ComparePrices(List<DataHolder_Shop.ShopData> InDatas)
	{
		List<DataHolder_Shop.ShopData> _returnShopData = new List<DataHolder_Shop.ShopData>();

		for (int _i = 0; _i < InDatas.Count; ++_i)
		{
			_returnShopData.Add(InDatas[_i]);
		}

		PriceComparer _priceComparer = new PriceComparer();
		_returnShopData.Sort(_priceComparer);

		return _returnShopData;
	}

	public ELocalStateManager LocalStateManager
	{
		get
		{
			return m_localStateManager;
		}
	}

	public ObscuredInt JoeyHeightRequired
	{
		get { return m_joeyHeightRequired; }
	}
	private readonly ObscuredInt m_speedHeight = 20000;

	public bool TrackingAnalytics
	{
		get { return m_trackingAnalytics; }
	}

	public ObscuredInt SpeedHeight
	{
		get { return m_speedHeight; }
	}

	public StatManager()
	{
		// The device ID is read first because every key that Load and Bootup build starts with it.
		m_deviceID = SystemInfo.deviceUniqueIdentifier;

		// The crypto key and device lock are set before Load so that the first reads already use
		// them.
		PlayerPrefsObscured.SetNewCryptoKey(SECRET_KEY);
	
        PlayerPrefsObscured.lockToDevice = true;


	    // Load needs Core.GameManager.ObjectManager to be non-null, because GetModeAdd reads its
	    // Menu without checking the object manager.
	    Load();
	    // Adds one to the bootup counter each time an instance is constructed.
	    Bootup();
    }

	private void Load()
	{
		LoadLocalScores();
		LoadGems();
	}

	/// <summary>
	/// Rebuilds the ten rows for the menu's current mode. Call it after the mode changes, because
	/// rows in memory belong to the mode that was active when they were loaded.
	/// </summary>
	public void LoadLeaderboard()
	{
		LoadLocalScores();
    }
	
	/// <summary>
	/// Deletes every PlayerPrefsObscured key, not only the keys used here. The cached gems and the
	/// leaderboard list in memory are left unchanged.
	/// </summary>
	public void ExternalDelete()
	{
		PlayerPrefsObscured.DeleteAll();
		Debug.LogError("DeleteAll");
	}

	/// <summary>
	/// Flushes pending writes, including ints from SaveInt, which does not flush on its own.
	/// </summary>
	public void SaveAll()
	{
		PlayerPrefsObscured.Save();
		Debug.Log("Saving All");
	}

	public ObscuredInt GetPlaySessions()
	{
		return LoadInt(m_sPlaySessions, 0);
	}

	/// <summary>
	/// Stored without a mode prefix, so all modes share one value.
	/// </summary>
	public void SaveModeIndex(ObscuredInt InIndex)
	{
		SaveInt(m_sModeIndex, InIndex);
	}

	public int GetModeIndex()
	{
		return LoadInt(m_sModeIndex, 0);
	}

	/// <summary>
	/// Reads the session counter, adds one and writes it back. The write goes through SaveInt, so
	/// it is flushed only by a later Save.
	/// </summary>
	public void NewPlaySession()
	{
		ObscuredInt _playSession = GetPlaySessions();
		_playSession = _playSession + 1;

		SaveInt(m_sPlaySessions, _playSession);
	}

	/// <summary>
	/// Builds the prefix that keeps each mode's keys apart. It is empty for JUMP or when Menu is
	/// null, and otherwise the enum name, so in GEMS mode slot key m_sScore3 becomes GEMSm_sScore3.
	/// ObjectManager itself is read without a check and must exist.
	/// </summary>
	private string GetModeAdd()
	{
		UI_Menu.EModeType _modeIdx = UI_Menu.EModeType.JUMP;
		if (Core.GameManager.ObjectManager.Menu != null)
		{
			_modeIdx = Core.GameManager.ObjectManager.Menu.ModeIdx;
		}

		string _modeAdd = string.Empty;

		if (_modeIdx != UI_Menu.EModeType.JUMP)
		{
			_modeAdd = _modeIdx.ToString();
		}

		return _modeAdd;
	}

	/// <summary>
	/// Writes the whole run under the current mode's m_sLastScoreSaved keys, but only when InScore
	/// is strictly higher than GetHighestScore. With 4000 stored, a run of 4000 saves nothing,
	/// while 4001 replaces every stat, including gems and time, although only the score is
	/// compared.
	/// </summary>
	public void SaveHighestScores(ObscuredInt InScore, ObscuredInt InRevives, ObscuredInt InFans, ObscuredInt InSprings,
		ObscuredInt InTrampolines, ObscuredInt InCannons, ObscuredInt InRockets, ObscuredInt InJetpacks, ObscuredInt InShields, ObscuredInt InMagnets, ObscuredInt InJetpacksPickup, ObscuredInt InShieldsPickup, ObscuredInt InMagnetsPickup, ObscuredInt InGems, ObscuredFloat InTime)
	{
		// The comparison and every write call GetModeAdd, so the mode must not change during the
		// call.
		ObscuredInt _highestScore = GetHighestScore();

		if (InScore > _highestScore)
		{
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InScore", InScore);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InRevives", InRevives);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InFans", InFans);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InSprings", InSprings);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InTrampolines", InTrampolines);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InCannons", InCannons);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InRockets", InRockets);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InJetpacks", InJetpacks);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InShields", InShields);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InMagnets", InMagnets);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InMagnetsPickup", InMagnetsPickup);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InShieldsPickup", InShieldsPickup);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InJetpacksPickup", InJetpacksPickup);
			SaveInt(GetModeAdd() + m_sLastScoreSaved + "InGems", InGems);
			// This SaveFloat calls Save, which also flushes the SaveInt writes above it.
			SaveFloat(GetModeAdd() + m_sLastScoreSaved + "InTime", InTime);

			Debug.Log("Saved local high score");
		}
	}

	/// <summary>
	/// Zeroes the saved-run stats of the current mode only; other modes keep theirs. The final
	/// SaveFloat flushes the int writes before it.
	/// </summary>
	public void ResetHighestScore()
	{
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InScore", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InRevives", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InFans", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InSprings", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InTrampolines", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InCannons", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InRockets", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InJetpacks", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InShields", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InMagnets", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InGems", 0);

		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InMagnetsPickup", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InShieldsPickup", 0);
		SaveInt(GetModeAdd() + m_sLastScoreSaved + "InJetpacksPickup", 0);

		SaveFloat(GetModeAdd() + m_sLastScoreSaved + "InTime", 0f);

		Debug.Log("Reset store local high score");
	}

	/// <summary>
	/// Each of these getters reads one stat of the current mode's saved run and returns 0 when none
	/// was saved.
	/// </summary>
	public ObscuredInt GetHighestScore()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InScore", 0);
	}

	public ObscuredInt GetHighestRevives()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InRevives", 0);
	}

	public ObscuredInt GetHighestFans()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InFans", 0);
	}

	public ObscuredInt GetHighestSprings()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InSprings", 0);
	}

	public ObscuredInt GetHighestTrampolines()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InTrampolines", 0);
	}

	public ObscuredInt GetHighestCannons()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InCannons", 0);
	}

	public ObscuredInt GetHighestRockets()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InRockets", 0);
	}


	public ObscuredInt GetHighestJetpacks()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InJetpacks", 0);
	}

	public ObscuredInt GetHighestShields()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InShields", 0);
	}

	public ObscuredInt GetHighestMagnets()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InMagnets", 0);
	}

	public ObscuredInt GetHighestJetpacksPickup()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InJetpacksPickup", 0);
	}

	public ObscuredInt GetHighestShieldsPickup()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InShieldsPickup", 0);
	}

	public ObscuredInt GetHighestMagnetsPickup()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InMagnetsPickup", 0);
	}

	public ObscuredInt GetGameModeGems()
	{
		return LoadInt(GetModeAdd() + m_sLastScoreSaved + "InGems", 0);
	}

	public ObscuredFloat GetGameModeTime()
	{
		return LoadFloat(GetModeAdd() + m_sLastScoreSaved + "InTime", 0f);
	}

	/// <summary>
	/// Stores the state as given, with no check on the previous state.
	/// </summary>
	public void SetState(ELocalStateManager InState)
    {
        m_localStateManager = InState;
    }

    private void Bootup()
	{
		ObscuredInt _bootup = LoadInt(m_sBootups, 0);
		_bootup = _bootup + 1;

		SaveInt(m_sBootups, _bootup);
	}

	/// <summary>
	/// Marks enabled shop items whose m_heightToUnlock is -1 as unlocked if they are not yet
	/// unlocked. Disabled items and items with any other height are left as they are.
	/// DataHolderShop must be available.
	/// </summary>
	public void UnlockItems()
	{
		for (int _i = 0; _i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; ++_i)
		{
			DataHolder_Shop.ShopData _shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[_i];
			// The unlocked flag is read through Core.StatManager, while the write below goes
			// through this instance.
			bool _unlocked = Core.StatManager.ExternalGetShopDataIsUnlocked(_shopData);

			if (_shopData.m_enabled)
			{
				if (_shopData.m_heightToUnlock == -1
				    && !_unlocked)
				{
					SetShopDataIsUnlocked(_shopData);
				}
			}
		}
	}

	/// <summary>
	/// A one-way flag: SetTrackingAnalytics sets it to true and nothing in this class sets it back.
	/// </summary>
	private bool m_trackingAnalytics = false;
	public void SetTrackingAnalytics()
	{
		m_trackingAnalytics = true;
	}

	public bool GetLoginPrompted()
	{
		return LoadBool(m_sLoginPrompted, false);
	}

	public void SetLoginPrompted()
	{
		SaveBool(m_sLoginPrompted, true);
	}

	public bool GetJoeyUnlocked()
	{
		return LoadBool(m_sJoeyUnlocked, false);
	}

	public void SetJoeyUnlocked()
	{
		SaveBool(m_sJoeyUnlocked, true);
	}

	public bool GetJoeyTransfered()
	{
		return LoadBool(m_sJoeyTransfered, false);
	}

	public void SetJoeyTransfered(bool InTransferred)
	{
		SaveBool(m_sJoeyTransfered, InTransferred);
	}

	/// <summary>
	/// The same flag as GetJoeyTransfered, but the MobileConnect singleton's userId goes in front
	/// of the key name, so each user has a separate value. The singleton instance must exist.
	/// </summary>
	public bool GetJoeyTransferedUser()
	{
		return LoadBool(FENSANORMonoSingleton<MobileConnect>.instance.userId.ToString() + m_sJoeyTransfered, false);
	}

	public void SetJoeyTransferedUser(bool InTransferred)
	{
		SaveBool(FENSANORMonoSingleton<MobileConnect>.instance.userId.ToString() + m_sJoeyTransfered, InTransferred);
	}

	/// <summary>
	/// Returns an empty string when no name has been saved. ExternalSetScore uses this name for the
	/// player's own row. SetName does not call IsSafeName, so the caller must do that check.
	/// </summary>
	public string GetName()
	{
		return LoadString(m_sPlayerName, string.Empty);
    }

	public void SetName(string InName)
	{
		SaveString(m_sPlayerName, InName);
    }

	/// <summary>
	/// The player's best value for the current mode. It is stored without a slot number, so it does
	/// not clash with leaderboard slot keys such as m_sScore0.
	/// </summary>
	public ObscuredInt GetScore()
	{
		return LoadInt(GetModeAdd() + m_sScore, 0);
	}

	/// <summary>
	/// Refreshes the cache that GetGems returns; GetGems itself never reads prefs.
	/// </summary>
	public void LoadGems()
	{
		m_gems = LoadInt(m_sGems, 0);
	}

	public ObscuredInt GetGems()
	{
		return m_gems;
	}

	public ObscuredInt GetTheme()
	{
		return LoadInt(m_sTheme, 0);
	}

	public void SetTheme(ObscuredInt InTheme)
	{
		SaveInt(m_sTheme, InTheme);
	}

    /// <summary>
    /// Both values go through SaveString, so each one is flushed at once.
    /// </summary>
    public void SaveAnimalJamLogin(string InUserName, string InPassword)
    {
        SaveString(m_sAnimalJamLoginName, InUserName);
        SaveString(m_sAnimalJamLoginPassword, InPassword);
    }

    public string GetAnimalJamLoginName()
    {
        return LoadString(m_sAnimalJamLoginName, string.Empty);
    }

    public string GetAnimalJamLoginPassword()
    {
        return LoadString(m_sAnimalJamLoginPassword, string.Empty);
    }

	/// <summary>
	/// Both volume getters return 1 when no value has been saved.
	/// </summary>
	public float GetAudioMusic()
	{
		return LoadFloat(m_sAudioMusic, 1);
	}

	public float GetAudioSfx()
	{
		return LoadFloat(m_sAudioSfx, 1);
	}

	public void SetTutorial(bool InBool)
	{
		SaveBool(m_sTutorialComplete, InBool);
	}

	public bool GetTutorial()
	{
		return LoadBool(m_sTutorialComplete, false);
	}

	public void SetAudioSfx(float InVolume)
	{
		SaveFloat(m_sAudioSfx, InVolume);
	}

	public void SetAudioMusic(float InVolume)
	{
		SaveFloat(m_sAudioMusic, InVolume);
	}

	/// <summary>
	/// Keys are the base name plus the item's m_id, so item 7 uses m_sShopUnlocked7. Unlocked,
	/// purchased and equipped are separate flags.
	/// </summary>
	public void SetShopDataIsUnlocked(DataHolder_Shop.ShopData InShopData)
	{
		SaveBool(m_sShopUnlocked + InShopData.m_id.ToString(), true);
	}
	public bool ExternalGetShopDataIsUnlocked(DataHolder_Shop.ShopData InShopData)
	{
		bool _return = LoadBool(m_sShopUnlocked + InShopData.m_id.ToString(), false);
		return _return;
	}

	public void SetShopDataIsPurchased(DataHolder_Shop.ShopData InShopData, bool InPurchased)
	{
		SaveBool(m_sShopPurchased + InShopData.m_id.ToString(), InPurchased);
	}
	/// <summary>
	/// For a powerup with zero uses this first stores purchased as false, so a read can write and
	/// flush. When nothing is stored, the default is m_free: a free item never touched reads as
	/// purchased, but a free powerup with zero uses reads false because false was just stored.
	/// </summary>
	public bool ExternalGetShopDataIsPurchased(DataHolder_Shop.ShopData InShopData)
	{
        // Stays -1 for items that are not powerups, because their uses are never read.
        int _uses = -1;
		if (InShopData.m_type == DataHolder_Shop.EType.POWERUP)
		{
		    _uses = (int)GetPowerupUses(InShopData);
            if (_uses == 0)
            {
                SetShopDataIsPurchased(InShopData, false);
            }
        }

        bool _return = LoadBool(m_sShopPurchased + InShopData.m_id.ToString(), InShopData.m_free);
		return _return;
	}

	public void ExternalSaveShopDataIsEquipped(DataHolder_Shop.ShopData InShopData, bool IsEquipped)
	{
		SaveBool(m_sShopEquipped + InShopData.m_id.ToString(), IsEquipped);
	}

	/// <summary>
	/// Uses the same key as the ShopData overload, for callers that hold only the ID.
	/// </summary>
	public bool ExternalGetShopDataIsEquipped(int InID)
	{
		bool _return = LoadBool(m_sShopEquipped + InID.ToString(), false);
		return _return;
	}


    public bool ExternalGetShopDataIsEquipped(DataHolder_Shop.ShopData InShopData)
    {
        bool _return = false;

        // A null item reads as not equipped instead of throwing.
        if (InShopData != null)
        {
            _return = LoadBool(m_sShopEquipped + InShopData.m_id.ToString(), false);
        }

        return _return;
    }

	/// <summary>
	/// Rebuilds the current mode's ten rows from prefs and uses default values for slots that were
	/// never saved.
	/// </summary>
	private void LoadLocalScores()
	{
		// The list is cleared first so that repeated calls do not add rows on top of old ones.
		m_localLeaderboardPlayers.Clear();
		// Exactly ten slots, matching the ten entries in m_randomNames.
		for (int _i = 0; _i < 10; ++_i)
		{
			LocalLeaderboardPlayer _leaderboardPlayer = new LocalLeaderboardPlayer();
			
			string _playerName = LoadString(GetModeAdd()  + m_sPlayerName + _i.ToString(), m_randomNames[_i]);
			_leaderboardPlayer.m_name = _playerName;
			
			// The default score of slot i is 1000 + i*1000, so slot 0 gets 1000 and slot 9 gets
			// 10000.
			int _defaultScore = 1000 + _i * 1000;
			_leaderboardPlayer.m_score = LoadInt(GetModeAdd() + m_sScore + _i.ToString(), _defaultScore);


			// Default times run from 300 for slot 0 to 570 for slot 9 in steps of 30; default gems
			// below run from 10 to 100 in steps of 10.
			float _defaultGameModeTime = 300 + _i * 30;
			_leaderboardPlayer.m_gameModeTime = LoadFloat(GetModeAdd() + m_sGameModeTime + _i.ToString(), _defaultGameModeTime);


			int _defaultGemsScore = 10 + _i * 10;
			_leaderboardPlayer.m_gameModeGems = LoadInt(GetModeAdd() + m_sGameModeGems + _i.ToString(), _defaultGemsScore);
			_leaderboardPlayer.m_revives = LoadInt(GetModeAdd() + m_sRevives + _i.ToString(), 0);



			// A new random default is drawn for fans, springs and trampolines on each load, so
			// unsaved slots can show different counts each time until the drawn values are saved.
			int _defaultRandom = SharedData.Randomize(0, 3);
			_leaderboardPlayer.m_fans = LoadInt(GetModeAdd() + m_sFans + _i.ToString(), _defaultRandom);
			_defaultRandom = SharedData.Randomize(0, 3); 
			_leaderboardPlayer.m_springs = LoadInt(GetModeAdd() + m_sSprings + _i.ToString(), _defaultRandom);
			_defaultRandom = SharedData.Randomize(0, 3); 
			_leaderboardPlayer.m_trampolines = LoadInt(GetModeAdd() + m_sTrampolines + _i.ToString(), _defaultRandom);
			_leaderboardPlayer.m_cannons = LoadInt(GetModeAdd() + m_sCannons + _i.ToString(), 0);
			_leaderboardPlayer.m_rockets = LoadInt(GetModeAdd() + m_sRockets + _i.ToString(), 0);
			_leaderboardPlayer.m_jetpacks = LoadInt(GetModeAdd() + m_sJetpacks + _i.ToString(), 0);
			_leaderboardPlayer.m_magnets = LoadInt(GetModeAdd() + m_sMagnets + _i.ToString(), 0);
			_leaderboardPlayer.m_shields = LoadInt(GetModeAdd() + m_sShields + _i.ToString(), 0);

			_leaderboardPlayer.m_jetpacksPickup = LoadInt(GetModeAdd() + m_sJetpacksPickup + _i.ToString(), 0);
			_leaderboardPlayer.m_magnetsPickup = LoadInt(GetModeAdd() + m_sMagnetsPickup + _i.ToString(), 0);
			_leaderboardPlayer.m_shieldsPickup = LoadInt(GetModeAdd() + m_sShieldsPickup + _i.ToString(), 0);

			m_localLeaderboardPlayers.Add(_leaderboardPlayer);
		}

        // Rows are sorted only when the menu exists; otherwise they stay in slot order 0 to 9.
        if (Core.GameManager.ObjectManager != null && Core.GameManager.ObjectManager.Menu != null)
		{
		    UI_Menu.EModeType _modeIdx = Core.GameManager.ObjectManager.Menu.ModeIdx;

		    switch (_modeIdx)
		    {
		        case UI_Menu.EModeType.SPEED:
		            LeaderboardScoreComparerTime _scoreComparerTime = new LeaderboardScoreComparerTime();
		            m_localLeaderboardPlayers.Sort(_scoreComparerTime);
		            break;
		        default:
		            LeaderboardScoreComparer _scoreComparer = new LeaderboardScoreComparer();
		            m_localLeaderboardPlayers.Sort(_scoreComparer);
		            break;
		    }
		}
	}
	
	/// <summary>
	/// The key is the attach point's enum name with only the device ID in front, so one accessory
	/// name is kept per point for all items and modes.
	/// </summary>
	public void ExternalSaveAccessoryAttached(string InAccessoryName, AnimalAccessoryAttachPoint InAttachPoint)
	{
		SaveString(InAttachPoint.ToString(), InAccessoryName);
	}
	
	/// <summary>
	/// Returns "-1" when nothing has been saved for that point.
	/// </summary>
	public ObscuredString ExternalGetAccessoryAttached(AnimalAccessoryAttachPoint InAnimalAccessoryAttachPoint)
	{	
		ObscuredString _accessory = LoadString(InAnimalAccessoryAttachPoint.ToString(), "-1");
		return _accessory;
	}

	/// <summary>
	/// Returns the first shop item of the powerup type that is equipped, purchased and has uses
	/// left, or null if there is none. Each purchased check can store purchased as false for a
	/// matching item that has zero uses.
	/// </summary>
	public DataHolder_Shop.ShopData GetShopData(DataHolder_Shop.EPowerupType InPowerupType)
	{
		DataHolder_Shop.ShopData _retVal = null;

		for (int _i = 0; _i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; ++_i)
		{
			DataHolder_Shop.ShopData _shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[_i];
			if (_shopData.m_powerupType == InPowerupType)
			{
				bool _isEquipped = ExternalGetShopDataIsEquipped(_shopData);
				bool _isPurchased = ExternalGetShopDataIsPurchased(_shopData);
				int _uses = (int)GetPowerupUses(_shopData);
				if (_isEquipped && _isPurchased && _uses > 0)
				{
					_retVal = _shopData;
					break;
				}
			}
		}
		return _retVal;
	}

	/// <summary>
	/// Returns the first item whose accessory def has the same defID, or null. InAnimalAccessoryDef
	/// must be non-null.
	/// </summary>
	public DataHolder_Shop.ShopData GetShopData(AnimalAccessoryDef InAnimalAccessoryDef)
	{
		DataHolder_Shop.ShopData _retVal = null;

		for (int _i = 0; _i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; ++_i)
		{
			DataHolder_Shop.ShopData _shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[_i];
			if (_shopData.m_animalAccessoryDef.defID == InAnimalAccessoryDef.defID)
			{
				_retVal = _shopData;
				break;
			}
		}
		return _retVal;
	}

	/// <summary>
	/// Adds one use per call, so a stored 2 becomes 3; the count starts from 0 when nothing is
	/// stored.
	/// </summary>
	public void SetPowerupUses(DataHolder_Shop.ShopData InShopData)
	{
		ObscuredInt _powerUpUses = LoadInt(m_sPowerupUses + InShopData.m_id.ToString(), 0);
		
		_powerUpUses = _powerUpUses + 1;

		SaveInt(m_sPowerupUses + InShopData.m_id.ToString(), _powerUpUses);
	}

	/// <summary>
	/// Takes away one use but never goes below 0. When the result is 0 the item loses its purchased
	/// and equipped flags, so a call at 0 clears them again. For example, 1 becomes 0 and both
	/// flags are cleared; the bool writes flush, but the final count goes through SaveInt.
	/// </summary>
	public void UsePowerupUses(DataHolder_Shop.ShopData InShopData)
	{
		int _powerUpUses = LoadInt(m_sPowerupUses + InShopData.m_id.ToString(), 0);

		if (_powerUpUses > 0)
		{
			_powerUpUses--;
		}

	    if (_powerUpUses <= 0)
	    {
            SaveBool(m_sShopPurchased + InShopData.m_id.ToString(), false);
            SaveBool(m_sShopEquipped + InShopData.m_id.ToString(), false);
	    }
		
		SaveInt(m_sPowerupUses + InShopData.m_id.ToString(), _powerUpUses);
	}

	public ObscuredInt GetPowerupUses(DataHolder_Shop.ShopData InShopData)
	{
		ObscuredInt _powerUpUses = LoadInt(m_sPowerupUses + InShopData.m_id.ToString(), 0);

		return _powerUpUses;
	}

	/// <summary>
	/// Eye and pattern IDs are single values for the device and default to 0.
	/// </summary>
	public int ExternalGetEyeID()
	{
		int _return = LoadInt(m_sEye, 0);
		return _return;
	}

	public void ExternalSaveEyeID(int InID)
	{
		SaveInt(m_sEye, InID);
	}

	public int GetPatternID()
	{
		int _return = LoadInt(m_sPattern, 0);
		return _return;
	}

	public void SavePatternID(ObscuredInt InID)
	{
		int _intID = InID;
		SaveInt(m_sPattern, _intID);
	}

	/// <summary>
	/// Builds the color key from the item ID, or noshopdata for a null item, and the color type
	/// name; item 12 with EYE gives m_sColor12EYE.
	/// </summary>
	private string GetColorName(DataHolder_Shop.ShopData InShopData, EColors InColorType)
	{
		string _id = "noshopdata";
		if (InShopData != null)
		{
			_id = InShopData.m_id.ToString();
		}

		string _return = m_sColor + _id + InColorType.ToString(); 
		return _return;
	}

	/// <summary>
	/// Returns the saved color index for the item and type, or a default. MAIN and SECONDARY use
	/// the avatar defaults from DataHolderColor for every item; the other types use the item's own
	/// default, or 0 when the item is null.
	/// </summary>
	public int GetColor(DataHolder_Shop.ShopData InShopData, EColors InColorType)
	{
		int _defaultValue = 0;

		switch (InColorType)
		{
			case EColors.MAIN:
				_defaultValue = Core.GameManager.ObjectManager.DataHolderColor.m_defaultAvatarColor1;
				break;
			case EColors.SECONDARY:
				_defaultValue = Core.GameManager.ObjectManager.DataHolderColor.m_defaultAvatarColor2;
				break;
			case EColors.PATTERN:
				if (InShopData != null)
				{
					_defaultValue = InShopData.m_defaultColorPattern;
				}
				break;
			case EColors.EYE:
				if (InShopData != null)
				{
					_defaultValue = InShopData.m_defaultColorEye;
				}
				break;
			case EColors.ACCESSORY_MAIN:
				if (InShopData != null)
				{
					_defaultValue = InShopData.m_defaultColorAccessoryMain;
				}
				break;
			case EColors.ACCESSORY_SECONDARY:
				if (InShopData != null)
				{
					_defaultValue = InShopData.m_defaultColorAccessorySecondary;
				}
				break;
		}

		int _return = LoadInt(GetColorName(InShopData, InColorType), _defaultValue);
		return _return;
	}

	/// <summary>
	/// Writes only when the new index differs from what GetColor returns, default included. Picking
	/// the default color for an unsaved slot stores nothing, so the slot keeps following the
	/// default.
	/// </summary>
	public void SaveColor(int InColorIndex, DataHolder_Shop.ShopData InShopData, EColors InColorType)
	{
		int _return = GetColor(InShopData, InColorType);
		if (_return != InColorIndex)
		{
			SaveInt(GetColorName(InShopData, InColorType), InColorIndex);
		}
	}


	/// <summary>
	/// Adds InGems to the cache, so a negative value subtracts and nothing stops the total going
	/// below zero. The write goes through SaveInt and is flushed only by a later Save.
	/// </summary>
	public void ExternalAddGems(ObscuredInt InGems)
	{
		ObscuredInt _gemsCalc = m_gems + InGems;

        SaveInt(m_sGems, _gemsCalc);

		m_gems = _gemsCalc;
	}

	/// <summary>
	/// Writes each row, in its current list order, to slot keys 0 to Count-1 of the current mode,
	/// so sorting the list first changes which slot each row is stored in.
	/// </summary>
	public void SaveScoreNames()
	{
		for (int _i = 0; _i < m_localLeaderboardPlayers.Count; ++_i)
		{
			SaveString(GetModeAdd() + m_sPlayerName + _i.ToString(), m_localLeaderboardPlayers[_i].m_name);
			SaveInt(GetModeAdd() + m_sScore + _i.ToString(), m_localLeaderboardPlayers[_i].m_score);
			SaveInt(GetModeAdd() + m_sJetpacks + _i.ToString(), m_localLeaderboardPlayers[_i].m_jetpacks);
			SaveInt(GetModeAdd() + m_sMagnets + _i.ToString(), m_localLeaderboardPlayers[_i].m_magnets);
			SaveInt(GetModeAdd() + m_sShields + _i.ToString(), m_localLeaderboardPlayers[_i].m_shields);
			SaveInt(GetModeAdd() + m_sRevives + _i.ToString(), m_localLeaderboardPlayers[_i].m_revives);
			SaveInt(GetModeAdd() + m_sFans + _i.ToString(), m_localLeaderboardPlayers[_i].m_fans);
			SaveInt(GetModeAdd() + m_sSprings + _i.ToString(), m_localLeaderboardPlayers[_i].m_springs);
			SaveInt(GetModeAdd() + m_sTrampolines + _i.ToString(), m_localLeaderboardPlayers[_i].m_trampolines);
			SaveInt(GetModeAdd() + m_sCannons + _i.ToString(), m_localLeaderboardPlayers[_i].m_cannons);
			SaveInt(GetModeAdd() + m_sRockets + _i.ToString(), m_localLeaderboardPlayers[_i].m_rockets);
			SaveInt(GetModeAdd() + m_sGameModeGems + _i.ToString(), m_localLeaderboardPlayers[_i].m_gameModeGems);
			SaveFloat(GetModeAdd() + m_sGameModeTime + _i.ToString(), m_localLeaderboardPlayers[_i].m_gameModeTime);

			SaveInt(GetModeAdd() + m_sJetpacksPickup + _i.ToString(), m_localLeaderboardPlayers[_i].m_jetpacksPickup);
			SaveInt(GetModeAdd() + m_sMagnetsPickup + _i.ToString(), m_localLeaderboardPlayers[_i].m_magnetsPickup);
			SaveInt(GetModeAdd() + m_sShieldsPickup + _i.ToString(), m_localLeaderboardPlayers[_i].m_shieldsPickup);
		}
	}

	/// <summary>
	/// Records a finished run. It first updates the mode's best value (most gems, lowest time or
	/// highest score), then adds the run as a row named by GetName, removes one row, writes the
	/// rows back to slot keys and sorts the list in memory. ObjectManager.Menu must be non-null,
	/// and the leaderboard should have been loaded for the same mode.
	/// </summary>
	public void ExternalSetScore(ObscuredInt InScore, ObscuredInt InRevives, ObscuredInt InFans, ObscuredInt InSprings, ObscuredInt InTrampolines,
		ObscuredInt InCannons, ObscuredInt InRockets, ObscuredInt InJetpacks, ObscuredInt InShields, ObscuredInt InMagnets,  ObscuredInt InJetpacksPickup, ObscuredInt InShieldsPickup, ObscuredInt InMagnetsPickup,
		ObscuredInt InGems, ObscuredFloat InTime)
	{
        UI_Menu.EModeType _modeIdx = Core.GameManager.ObjectManager.Menu.ModeIdx;
        if (_modeIdx == UI_Menu.EModeType.GEMS)
        {
            // The best is read back from the key it is saved under just below.
            ObscuredInt _gemsCurrent = LoadInt(GetModeAdd() + m_sGameModeGems, 0);

            if (InGems > _gemsCurrent)
            {
                _gemsCurrent = InGems;
                SaveInt(GetModeAdd() + m_sGameModeGems, _gemsCurrent);
            }
        }
        else if (_modeIdx == UI_Menu.EModeType.SPEED)
        {
            // A time is written only when it is strictly lower than the value from
            // GetGameModeTime.
            ObscuredFloat _currentTime = GetGameModeTime();
            if (InTime < _currentTime)
            {
                _currentTime = InTime;
                SaveFloat(GetModeAdd() + m_sGameModeTime, _currentTime);
            }
        }
        else
        {
            ObscuredInt _scoreCurrent = GetScore();

            if (InScore > _scoreCurrent)
            {
                _scoreCurrent = InScore;
                SaveInt(GetModeAdd() + m_sScore, _scoreCurrent);
            }
        }


		// -1 means no row has been chosen yet; _lowestScore starts high enough that the first row
		// always becomes the lowest.
		int _indexToRemove = -1;
		int _indexToRemoveTimeMode = -1;
		float _topScore = -1;
	    float _lowestScore = 9999999;

		//store local this score

		LocalLeaderboardPlayer _leaderBoardActual = new LocalLeaderboardPlayer();
		_leaderBoardActual.m_score = (int)InScore;
		_leaderBoardActual.m_name = GetName();
		_leaderBoardActual.m_revives = (int)InRevives;
		_leaderBoardActual.m_fans = (int)InFans;
		_leaderBoardActual.m_springs = (int)InSprings;
		_leaderBoardActual.m_trampolines = (int)InTrampolines;
		_leaderBoardActual.m_cannons = (int)InCannons;
		_leaderBoardActual.m_rockets = (int)InRockets;
		_leaderBoardActual.m_jetpacks = (int)InJetpacks;
		_leaderBoardActual.m_shields = (int)InShields;
		_leaderBoardActual.m_magnets = (int)InMagnets;
		_leaderBoardActual.m_gameModeGems = (int)InGems;
		_leaderBoardActual.m_gameModeTime = (float)InTime;
		_leaderBoardActual.m_jetpacksPickup = (int)InJetpacksPickup;
		_leaderBoardActual.m_shieldsPickup = (int)InShieldsPickup;
		_leaderBoardActual.m_magnetsPickup = (int)InMagnetsPickup;
		// With ten loaded rows the list now has eleven, and the removal below brings it back to
		// ten.
		m_localLeaderboardPlayers.Add(_leaderBoardActual);


        // Example in score mode: rows 1000 to 10000 plus a run of 5500. The first row, 1000 at
        // index 0, becomes the lowest and nothing is lower, so it is removed. A run of 500 would
        // itself be the lowest and be removed, leaving the board as it was. On ties the earliest
        // index wins, because the test is strict.
        if (_modeIdx == UI_Menu.EModeType.GEMS)
		{
			//remove the lowest score
			for (int _i = 0; _i < m_localLeaderboardPlayers.Count; ++_i)
			{
				if (m_localLeaderboardPlayers[_i].m_gameModeGems < _lowestScore)
				{
					_lowestScore = m_localLeaderboardPlayers[_i].m_gameModeGems;
					_indexToRemove = _i;
				}
				else if (m_localLeaderboardPlayers[_i].m_gameModeGems > _topScore)
				{
					_topScore = m_localLeaderboardPlayers[_i].m_gameModeGems;
					_indexToRemoveTimeMode = _i;
				}
			}
		}
		else if (_modeIdx == UI_Menu.EModeType.SPEED)
		{
			//remove the lowest score
			for (int _i = 0; _i < m_localLeaderboardPlayers.Count; ++_i)
			{
				if (m_localLeaderboardPlayers[_i].m_gameModeTime < _lowestScore)
				{
					_lowestScore = m_localLeaderboardPlayers[_i].m_gameModeTime;
					_indexToRemove = _i;
				}
				// The slowest time, which speed mode removes, is looked for on every entry.
				if (m_localLeaderboardPlayers[_i].m_gameModeTime > _topScore)
				{
					_topScore = m_localLeaderboardPlayers[_i].m_gameModeTime;
					_indexToRemoveTimeMode = _i;
				}
			}
		}
		else
		{
			//remove the lowest score
			for (int _i = 0; _i < m_localLeaderboardPlayers.Count; ++_i)
			{
				if (m_localLeaderboardPlayers[_i].m_score < _lowestScore)
				{
					_lowestScore = m_localLeaderboardPlayers[_i].m_score;
					_indexToRemove = _i;
				}
				else if(m_localLeaderboardPlayers[_i].m_score > _topScore)
				{
					_topScore = m_localLeaderboardPlayers[_i].m_score;
					_indexToRemoveTimeMode = _i;
				}
			}
		}
		
        // SPEED removes the slowest row, held in _indexToRemoveTimeMode: with times 300 to 570 and
        // a run of 400, the 570 row goes. Every other mode removes the lowest row.
        if (_modeIdx == UI_Menu.EModeType.SPEED)
		{
		    if (_indexToRemoveTimeMode != -1)
		    {
		        m_localLeaderboardPlayers.RemoveAt(_indexToRemoveTimeMode);
		    }

        }
		else
		{
			if (_indexToRemove != -1)
			{
				m_localLeaderboardPlayers.RemoveAt(_indexToRemove);
			}
		}


        //save them back
		for (int _i = 0; _i < m_localLeaderboardPlayers.Count; ++_i)
		{
			// Rows are written in list order, which is not yet sorted after RemoveAt, so slot
			// numbers in prefs can differ from display order until a load sorts them again.
			SaveString(GetModeAdd() + m_sPlayerName + _i.ToString(), m_localLeaderboardPlayers[_i].m_name);
			SaveInt(GetModeAdd() + m_sScore + _i.ToString(), m_localLeaderboardPlayers[_i].m_score);
			SaveInt(GetModeAdd() + m_sJetpacks + _i.ToString(), m_localLeaderboardPlayers[_i].m_jetpacks);
			SaveInt(GetModeAdd() + m_sMagnets + _i.ToString(), m_localLeaderboardPlayers[_i].m_magnets);
			SaveInt(GetModeAdd() + m_sShields + _i.ToString(), m_localLeaderboardPlayers[_i].m_shields);
			SaveInt(GetModeAdd() + m_sRevives + _i.ToString(), m_localLeaderboardPlayers[_i].m_revives);
			SaveInt(GetModeAdd() + m_sFans + _i.ToString(), m_localLeaderboardPlayers[_i].m_fans);
			SaveInt(GetModeAdd() + m_sSprings + _i.ToString(), m_localLeaderboardPlayers[_i].m_springs);
			SaveInt(GetModeAdd() + m_sTrampolines + _i.ToString(), m_localLeaderboardPlayers[_i].m_trampolines);
			SaveInt(GetModeAdd() + m_sCannons + _i.ToString(), m_localLeaderboardPlayers[_i].m_cannons);
			SaveInt(GetModeAdd() + m_sRockets + _i.ToString(), m_localLeaderboardPlayers[_i].m_rockets);
			SaveInt(GetModeAdd() + m_sGameModeGems + _i.ToString(), m_localLeaderboardPlayers[_i].m_gameModeGems);
			SaveFloat(GetModeAdd() + m_sGameModeTime + _i.ToString(), m_localLeaderboardPlayers[_i].m_gameModeTime);

			SaveInt(GetModeAdd() + m_sJetpacksPickup + _i.ToString(), m_localLeaderboardPlayers[_i].m_jetpacksPickup);
			SaveInt(GetModeAdd() + m_sMagnetsPickup + _i.ToString(), m_localLeaderboardPlayers[_i].m_magnetsPickup);
			SaveInt(GetModeAdd() + m_sShieldsPickup + _i.ToString(), m_localLeaderboardPlayers[_i].m_shieldsPickup);
		}
		
		// Sorting after the save leaves the list in memory best-first for display.
		if (_modeIdx == UI_Menu.EModeType.SPEED)
		{
			m_localLeaderboardPlayers.Sort(new LeaderboardScoreComparerTime());
			return;
		}
		LeaderboardScoreComparer _scoreComparer = new LeaderboardScoreComparer();
		m_localLeaderboardPlayers.Sort(_scoreComparer);
	}
	
	/// <summary>
	/// The helpers put the device ID in front of every name, and all reads and writes in this class
	/// go through them.
	/// </summary>
	private int LoadInt(string InName, int InDefault)
	{
		return PlayerPrefsObscured.GetInt(m_deviceID + InName, InDefault);
	}
	
	private float LoadFloat(string InName, float InDefault)
	{
		return PlayerPrefsObscured.GetFloat(m_deviceID + InName, InDefault);
	}
	
	/// <summary>
	/// Bools are stored as the ints 1 and 0, and any stored value other than 1 reads as false.
	/// </summary>
	private bool LoadBool(string InName, bool InDefault)
	{
		ObscuredInt _default = 0;
		if (InDefault)
		{
			_default = 1;
		}
		
		int _loadedBool = PlayerPrefsObscured.GetInt(m_deviceID + InName, _default);
	
		bool _return = _loadedBool == 1;
		
		return _return;
	}
	
	private string LoadString(string InName, string InDefault)
	{
		return PlayerPrefsObscured.GetString(m_deviceID + InName, InDefault);
	}
	
	/// <summary>
	/// Unlike the other save helpers, this one does not call Save.
	/// </summary>
	private void SaveInt(string InName, ObscuredInt InValue)
	{
		PlayerPrefsObscured.SetInt(m_deviceID + InName, InValue);
	}
	
	/// <summary>
	/// Stores 1 or 0 and flushes at once, which also flushes any earlier SaveInt writes.
	/// </summary>
	private void SaveBool(string InName, bool InValue)
	{
		ObscuredInt _bool = 0;
	
		if (InValue)
		{
			_bool = 1;
		}
		
		PlayerPrefsObscured.SetInt(m_deviceID + InName, _bool);
		
		PlayerPrefsObscured.Save();
	}
	
	private void SaveFloat(string InName, ObscuredFloat InValue)
	{
		PlayerPrefsObscured.SetFloat(m_deviceID + InName, InValue);
		
		PlayerPrefsObscured.Save();
	}
	
	/// <summary>
	/// Public, unlike the other helpers, so callers can store any string under a key with the
	/// device ID in front.
	/// </summary>
	public void SaveString(string InName, ObscuredString InValue)
	{
		PlayerPrefsObscured.SetString(m_deviceID + InName, InValue);
		
		PlayerPrefsObscured.Save();
	}	
}
