// The start: the twelve data holders of the "Game" scene and what a designer put in them: a few
// entries per list, enough that every job can be reached (every platform type, pickup kind,
// enemy, monkey, gem, point of interest, shop item kind, powerup kind and colour list).
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScene
{
	#region Data holders
	/// <summary>
	/// One object per data holder under the GameManager, registered in the ObjectManager, with the
	/// clip names filled in first (the templates and the player's Animation are made from them).
	/// </summary>
	private static void BuildDataHolders(ObjectManager InObjects, Transform InParent)
	{
		Transform data = NewChild("Data", InParent).transform;
		InObjects.DataHolderShop = NewChild<DataHolder_Shop>("DataHolder_Shop", data);
		InObjects.DataHolderPlatform = NewChild<DataHolder_Platform>("DataHolder_Platform", data);
		InObjects.DataHolderTile = NewChild<DataHolder_Tile>("DataHolder_Tile", data);
		InObjects.DataHolderColor = NewChild<DataHolder_Color>("DataHolder_Color", data);
		InObjects.DataHolderPickup = NewChild<DataHolder_Pickup>("DataHolder_Pickup", data);
		InObjects.DataHolderEnemy = NewChild<DataHolder_Enemy>("DataHolder_Enemy", data);
		InObjects.DataHolderPOI = NewChild<DataHolder_POI>("DataHolder_POI", data);
		InObjects.DataHolderPowerups = NewChild<DataHolder_Powerups>("DataHolder_Powerups", data);
		InObjects.DataHolderAnimation = NewChild<DataHolder_Animation>("DataHolder_Animation", data);
		InObjects.DataHolderMonkey = NewChild<DataHolder_Monkey>("DataHolder_Monkey", data);
		InObjects.DataHolderGem = NewChild<DataHolder_Gem>("DataHolder_Gem", data);
		InObjects.DataHolderRegion = NewChild<DataHolder_Region>("DataHolder_Region", data);

		FillAnimation(InObjects.DataHolderAnimation);

		DataHolder_Enemy enemies = InObjects.DataHolderEnemy;
		enemies.m_animIdle = new List<string> { "Phantom_Idle" };
		enemies.m_animLookL = new List<string> { "Phantom_LookL" };
		enemies.m_animLookR = new List<string> { "Phantom_LookR" };
		enemies.m_animSpawnIn = new List<string> { "Phantom_SpawnIn" };
		enemies.m_animHit = new List<string> { "Phantom_Hit" };
		enemies.m_animAttack = new List<string> { "Phantom_Attack" };

		DataHolder_Monkey monkeys = InObjects.DataHolderMonkey;
		monkeys.m_idle = new List<string> { "KJ_Idle_A", "KJ_Idle_B" };
		monkeys.m_throw = new List<string> { "KJ_ThrowBanana_L", "KJ_ThrowBanana_R" };
	}

	/// <summary>
	/// The avatar's clips: one name per gameplay clip, a few per shop list.
	/// </summary>
	private static void FillAnimation(DataHolder_Animation InData)
	{
		InData.m_fall = "Fall";
		InData.m_deathFall = "Death_Fall";
		InData.m_hitReact = "Hit_React";
		InData.m_jump = new List<string> { "Jump_A", "Jump_B" };
		InData.m_jumpSpring = "Jump_Spring";
		InData.m_jumpFan = "Jump_Fan";
		InData.m_jumpTrampoline = "Jump_Trampoline";
		InData.m_jumpCannon = "Jump_Cannon";
		InData.m_jumpRocket = "Jump_Rocket";
		InData.m_jetpack = "Jetpack";
		InData.m_reviveIdle = "Revive_Idle";
		InData.m_start = "Start";
		InData.m_startIdle = "Start_Idle";
		InData.m_shopMoveIn = "Shop_Move_In";
		InData.m_shopMove = "Shop_Move";
		InData.m_shopMoveOut = "Shop_Move_Out";
		InData.m_shopHead = new List<string> { "Shop_Head_A", "Shop_Head_B" };
		InData.m_shopArms = new List<string> { "Shop_Arms_A" };
		InData.m_shopBack = new List<string> { "Shop_Back_A", "Shop_Back_B" };
		InData.m_shopShoes = new List<string> { "Shop_Shoes_A" };
		InData.m_shopIdles = new List<string> { "Shop_Idle_A", "Shop_Idle_B", "Shop_Idle_C" };
		InData.m_shopTouches = new List<string> { "Shop_Touch_A", "Shop_Touch_B" };
	}

	/// <summary>
	/// Everything else the data holders hold; the templates exist by now.
	/// </summary>
	private static void FillData(ObjectManager InObjects)
	{
		FillShop(InObjects.DataHolderShop);
		FillColors(InObjects.DataHolderColor);
		FillPowerups(InObjects.DataHolderPowerups);

		InObjects.DataHolderPlatform.m_platforms = new List<DataHolder_Platform.PlatformInfo>();
		for (int i = 0; i < m_platformPrefabs.Count; i++)
		{
			DataHolder_Platform.PlatformInfo info = new DataHolder_Platform.PlatformInfo();
			info.m_prefabPlatform = m_platformPrefabs[i];
			InObjects.DataHolderPlatform.m_platforms.Add(info);
		}

		FillPickups(InObjects.DataHolderPickup);
		FillEnemies(InObjects.DataHolderEnemy);
		FillMonkeys(InObjects.DataHolderMonkey);

		InObjects.DataHolderGem.m_gems = new List<DataHolder_Gem.GemInfo>();
		for (int i = 0; i < m_gemPrefabs.Count; i++)
		{
			DataHolder_Gem.GemInfo gem = new DataHolder_Gem.GemInfo();
			gem.m_gemPrefab = m_gemPrefabs[i];
			InObjects.DataHolderGem.m_gems.Add(gem);
		}

		FillPointsOfInterest(InObjects.DataHolderPOI);
		FillTiles(InObjects.DataHolderTile);
		FillRegions(InObjects.DataHolderRegion);
	}
	#endregion

	#region Shop
	/// <summary>
	/// The shop: clothing first (head, back, feet; one free, one priced, one locked behind a height
	/// each), then eyes, patterns (free, priced, locked) and powerups (jetpack, magnet, shield;
	/// priced, one locked). Clothing comes first because the look-up by accessory walks the list
	/// until it meets its item, and only clothing has an accessory. The free clothing is an outfit
	/// set (shop IDs 30, 70, 20).
	/// </summary>
	private static void FillShop(DataHolder_Shop InShop)
	{
		List<DataHolder_Shop.ShopData> shop = new List<DataHolder_Shop.ShopData>();
		shop.Add(NewClothing(30, "acc_cap", AnimalAccessoryAttachPoint.Head, 0, -1, "item_cap", "Shop_Cap"));
		shop.Add(NewClothing(shop.Count, "acc_crown", AnimalAccessoryAttachPoint.Head, 250, -1, "item_crown", "Shop_Crown"));
		shop.Add(NewClothing(shop.Count, "acc_helmet", AnimalAccessoryAttachPoint.Head, 500, 1000, "item_helmet", "Shop_Helmet"));
		shop.Add(NewClothing(70, "acc_cape", AnimalAccessoryAttachPoint.Back, 0, -1, "item_cape", "Shop_Cape"));
		shop.Add(NewClothing(shop.Count, "acc_wings", AnimalAccessoryAttachPoint.Back, 300, -1, "item_wings", "Shop_Wings"));
		shop.Add(NewClothing(20, "acc_sneakers", AnimalAccessoryAttachPoint.Feet, 0, -1, "item_sneakers", "Shop_Sneakers"));
		shop.Add(NewClothing(shop.Count, "acc_boots", AnimalAccessoryAttachPoint.Feet, 200, 500, "item_boots", "Shop_Boots"));

		shop.Add(NewItem(shop.Count, DataHolder_Shop.EType.EYE, 0, 0, -1, "item_eyes_round", "Shop_Eyes_Round"));
		shop.Add(NewItem(shop.Count, DataHolder_Shop.EType.EYE, 1, 100, -1, "item_eyes_star", "Shop_Eyes_Star"));
		shop.Add(NewItem(shop.Count, DataHolder_Shop.EType.EYE, 2, 150, 2000, "item_eyes_heart", "Shop_Eyes_Heart"));

		shop.Add(NewItem(shop.Count, DataHolder_Shop.EType.PATTERN, 0, 0, -1, "item_pattern_plain", "Shop_Pattern_Plain"));
		shop.Add(NewItem(shop.Count, DataHolder_Shop.EType.PATTERN, 1, 150, -1, "item_pattern_spots", "Shop_Pattern_Spots"));
		shop.Add(NewItem(shop.Count, DataHolder_Shop.EType.PATTERN, 2, 200, 1500, "item_pattern_stripes", "Shop_Pattern_Stripes"));

		shop.Add(NewPowerup(shop.Count, DataHolder_Shop.EPowerupType.JETPACK, 0, 100, -1, "Back", "item_jetpack", "Shop_Jetpack"));
		shop.Add(NewPowerup(shop.Count, DataHolder_Shop.EPowerupType.JETPACK, 1, 250, 3000, "Back", "item_jetpack_super", "Shop_Jetpack_Super"));
		shop.Add(NewPowerup(shop.Count, DataHolder_Shop.EPowerupType.MAGNET, 0, 100, -1, "Hands", "item_magnet", "Shop_Magnet"));
		shop.Add(NewPowerup(shop.Count, DataHolder_Shop.EPowerupType.SHIELD, 0, 100, -1, "OffsetBase", "item_shield", "Shop_Shield"));
		shop.Add(NewPowerup(shop.Count, DataHolder_Shop.EPowerupType.SHIELD, 1, 300, -1, "OffsetBase", "item_shield_big", "Shop_Shield_Big"));
		InShop.m_shopData = shop;
		// The one text the shop formats: a locked item's unlock height.
		Localization.instance.Set("locked_desc", "Locked: reach {0}");
	}

	private static DataHolder_Shop.ShopData NewItem(int InID, DataHolder_Shop.EType InType, int InIndex, int InPrice, int InHeightToUnlock, string InLocKey, string InSprite)
	{
		DataHolder_Shop.ShopData data = new DataHolder_Shop.ShopData();
		data.m_id = InID;
		data.m_enabled = true;
		data.m_type = InType;
		data.m_powerupType = DataHolder_Shop.EPowerupType.UNASSIGNED;
		data.m_index = InIndex;
		data.m_price = InPrice;
		data.m_free = InPrice == 0;
		data.m_heightToUnlock = InHeightToUnlock;
		data.m_locName = InLocKey;
		data.m_locDescription = InLocKey + "_desc";
		data.m_spriteName = InSprite;
		data.m_defaultColorPattern = 1;
		data.m_defaultColorEye = 0;
		data.m_defaultColorAccessoryMain = 0;
		data.m_defaultColorAccessorySecondary = 1;
		return data;
	}

	/// <summary>
	/// A clothing item with its accessory def (the avatar puts on the def with this id).
	/// </summary>
	private static DataHolder_Shop.ShopData NewClothing(int InID, string InDefID, AnimalAccessoryAttachPoint InAttachPoint, int InPrice, int InHeightToUnlock, string InLocKey, string InSprite)
	{
		DataHolder_Shop.ShopData data = NewItem(InID, DataHolder_Shop.EType.CLOTHING, InID, InPrice, InHeightToUnlock, InLocKey, InSprite);
		AnimalAccessoryDef def = ScriptableObject.CreateInstance<AnimalAccessoryDef>();
		def.name = InDefID;
		def.defID = InDefID;
		def.defName = InDefID;
		def.attachPoint = InAttachPoint;
		data.m_animalAccessoryDef = def;
		return data;
	}

	private static DataHolder_Shop.ShopData NewPowerup(int InID, DataHolder_Shop.EPowerupType InPowerup, int InIndex, int InPrice, int InHeightToUnlock, string InAttachment, string InLocKey, string InSprite)
	{
		DataHolder_Shop.ShopData data = NewItem(InID, DataHolder_Shop.EType.POWERUP, InIndex, InPrice, InHeightToUnlock, InLocKey, InSprite);
		data.m_powerupType = InPowerup;
		data.m_powerupAttachment = InAttachment;
		return data;
	}

	/// <summary>
	/// The palettes: six swatches for the avatar and accessories, five for patterns and eyes, one
	/// boost colour per powerup index.
	/// </summary>
	private static void FillColors(DataHolder_Color InColors)
	{
		List<Color> palette = new List<Color>
		{
			new Color(0.55f, 0.35f, 0.2f, 1f), new Color(0.9f, 0.8f, 0.6f, 1f), Color.white,
			new Color(0.3f, 0.3f, 0.3f, 1f), new Color(0.9f, 0.4f, 0.2f, 1f), new Color(0.4f, 0.6f, 0.9f, 1f),
		};
		InColors.m_avatarColors1 = new List<Color>(palette);
		InColors.m_avatarColors2 = new List<Color>(palette);
		InColors.m_accessoryColors1 = new List<Color>(palette);
		InColors.m_accessoryColors2 = new List<Color>(palette);
		InColors.m_patternColors = new List<Color> { Color.black, Color.white, Color.red, Color.green, Color.blue };
		InColors.m_eyeColors = new List<Color> { Color.black, new Color(0.4f, 0.25f, 0.1f, 1f), Color.blue, Color.green, new Color(0.6f, 0.3f, 0.8f, 1f) };
		InColors.m_boostColors = new List<Color> { Color.white, Color.yellow, Color.cyan };
		InColors.m_defaultAvatarColor1 = 0;
		InColors.m_defaultAvatarColor2 = 1;
	}

	/// <summary>
	/// What the menu puts on the player per powerup index: the powerup template and its model.
	/// </summary>
	private static void FillPowerups(DataHolder_Powerups InPowerups)
	{
		InPowerups.m_powerupBoosts = new List<DataHolder_Powerups.PowerupsInfo>
		{
			NewPowerupInfo(m_jetpackPrefab, "Powerups/Jetpack", Color.white),
			NewPowerupInfo(m_jetpackPrefab, "Powerups/JetpackSuper", Color.yellow),
		};
		InPowerups.m_powerupMagnets = new List<DataHolder_Powerups.PowerupsInfo>
		{
			NewPowerupInfo(m_magnetPrefab, "Powerups/Magnet", Color.red),
		};
		InPowerups.m_powerupShields = new List<DataHolder_Powerups.PowerupsInfo>
		{
			NewPowerupInfo(m_shieldPrefab, "Powerups/Shield", Color.cyan),
			NewPowerupInfo(m_shieldPrefab, "Powerups/ShieldBig", Color.blue),
		};
	}

	private static DataHolder_Powerups.PowerupsInfo NewPowerupInfo(GameObject InPrefab, string InResource, Color InColor)
	{
		DataHolder_Powerups.PowerupsInfo info = new DataHolder_Powerups.PowerupsInfo();
		info.m_prefabInfo = InPrefab;
		info.m_scale = Vector3.one;
		info.m_offset = new Vector3(0f, 0.2f, -0.2f);
		info.m_rotation = Vector3.zero;
		info.m_resourceName = InResource;
		info.m_colorR = InColor;
		info.m_colorG = Color.white;
		return info;
	}
	#endregion

	#region Level
	/// <summary>
	/// The pickups in pickup-id order (spring, fan, trampoline, cannon, rocket, jetpack, magnet,
	/// shield) with the gems each use is worth at the summary.
	/// </summary>
	private static void FillPickups(DataHolder_Pickup InPickups)
	{
		string[] sprites = { "icn_spring", "icn_fan", "icn_trampoline", "icn_cannon", "icn_rocket", "icn_jetpack", "icn_magnet", "icn_shield" };
		int[] bonus = { 5, 5, 5, 10, 15, 10, 10, 10 };
		InPickups.m_pickups = new List<DataHolder_Pickup.PickupInfo>();
		for (int i = 0; i < m_pickupPrefabs.Count; i++)
		{
			DataHolder_Pickup.PickupInfo info = new DataHolder_Pickup.PickupInfo();
			info.m_pickupPrefab = m_pickupPrefabs[i];
			info.m_useBonus = bonus[i];
			info.m_spriteName = sprites[i];
			InPickups.m_pickups.Add(info);
		}
	}

	/// <summary>
	/// Enemies: a plain one and a shooter, then a faster pair (EXTREME always asks for index 3).
	/// </summary>
	private static void FillEnemies(DataHolder_Enemy InEnemies)
	{
		InEnemies.m_prefabEnemy = m_enemyPrefab;
		InEnemies.m_enemies = new List<DataHolder_Enemy.EnemyInfo>
		{
			NewEnemy(false, 0f, 0f, 0.5f),
			NewEnemy(true, 2.5f, 3f, 0.5f),
			NewEnemy(false, 0f, 0f, 1.2f),
			NewEnemy(true, 1.5f, 4f, 1f),
		};
	}

	private static DataHolder_Enemy.EnemyInfo NewEnemy(bool InCanShoot, float InFireSpeed, float InProjectileSpeed, float InMoveSpeed)
	{
		DataHolder_Enemy.EnemyInfo info = new DataHolder_Enemy.EnemyInfo();
		info.m_rotation = new Vector3(0f, 180f, 0f);
		info.m_canShoot = InCanShoot;
		info.m_fireSpeed = InFireSpeed;
		info.m_projectileSpeed = InProjectileSpeed;
		info.m_moveSpeed = InMoveSpeed;
		return info;
	}

	/// <summary>
	/// Monkeys: one throwing small gems in the first region again and again, one throwing big gems
	/// once in the second region.
	/// </summary>
	private static void FillMonkeys(DataHolder_Monkey InMonkeys)
	{
		InMonkeys.m_monkeyPrefab = m_monkeyPrefab;
		InMonkeys.m_monkeys = new List<DataHolder_Monkey.MonkeyInfo>
		{
			NewMonkey(0, 150, false, 0, 3),
			NewMonkey(1, 200, true, 2, 2),
		};
	}

	private static DataHolder_Monkey.MonkeyInfo NewMonkey(int InRegion, int InHeightIncrement, bool InSpawnOnce, int InGemIndex, int InGemAmount)
	{
		DataHolder_Monkey.MonkeyInfo info = new DataHolder_Monkey.MonkeyInfo();
		info.m_tileIndex = InRegion;
		info.m_heightIncrement = InHeightIncrement;
		info.m_spawnOnce = InSpawnOnce;
		info.m_gemIndex = InGemIndex;
		info.m_gemAmount = InGemAmount;
		return info;
	}

	/// <summary>
	/// Points of interest passing behind the wall at increasing heights.
	/// </summary>
	private static void FillPointsOfInterest(DataHolder_POI InPOI)
	{
		InPOI.m_pointOfInterest = new List<DataHolder_POI.PointOfInterestInfo>();
		int[] heights = { 200, 1200, 3500 };
		for (int i = 0; i < m_poiPrefabs.Count; i++)
		{
			DataHolder_POI.PointOfInterestInfo info = new DataHolder_POI.PointOfInterestInfo();
			info.m_height = heights[i];
			info.m_prefab = m_poiPrefabs[i];
			info.m_offset = new Vector3(i % 2 == 0 ? -2f : 2f, 9f, 4f);
			info.m_rotation = Vector3.zero;
			info.m_scale = Vector3.one * (1f + i);
			info.m_rotationSpeed = i == 1 ? 0f : 20f;
			info.m_rotator = Vector3.up;
			info.m_moveSpeed = 0.5f;
			InPOI.m_pointOfInterest.Add(info);
		}
	}

	/// <summary>
	/// One theme: the ground, the wall tiles of each region and a decoration hung at random.
	/// </summary>
	private static void FillTiles(DataHolder_Tile InTiles)
	{
		DataHolder_Tile.TileInfo tile = new DataHolder_Tile.TileInfo();
		tile.m_prefabGround = m_groundPrefab;
		for (int i = 0; i < RegionHeights.Length; i++)
		{
			DataHolder_Tile.RegionResource resource = new DataHolder_Tile.RegionResource();
			resource.m_tileStart = new List<Wall>(m_wallStart);
			resource.m_tileMiddle = new List<Wall>(m_wallMiddle);
			resource.m_tileEnd = new List<Wall>(m_wallEnd);
			tile.m_regionResource.Add(resource);
		}
		DataHolder_Tile.TileInfo.Attached decor = new DataHolder_Tile.TileInfo.Attached();
		decor.m_percent = 50f;
		decor.m_nodeName = "decor_node";
		decor.m_prefab = m_wallDecorPrefab;
		decor.m_resourceName = new List<string> { "Decor/Vine", "Decor/Sign" };
		tile.m_attachments.Add(decor);
		InTiles.m_tileInfo = new List<DataHolder_Tile.TileInfo> { tile };
	}

	/// <summary>
	/// Heights (in height units: world units times 10) at which the five regions start.
	/// </summary>
	private static readonly int[] RegionHeights = { 0, 600, 1500, 3000, 6000 };

	/// <summary>
	/// One theme of five regions, each higher one with wider gaps, more breakable platforms and
	/// more enemies; every pickup kind can come up in every region.
	/// </summary>
	private static void FillRegions(DataHolder_Region InRegions)
	{
		DataHolder_Region.Theme theme = new DataHolder_Region.Theme();
		for (int r = 0; r < RegionHeights.Length; r++)
		{
			DataHolder_Region.Region region = new DataHolder_Region.Region();
			region.m_heightStart = RegionHeights[r];
			region.m_ambienceAudio = "Ambience Region " + (r + 1);
			region.m_platformSpacingMin = 1.2f + r * 0.1f;
			region.m_platformSpacingMax = 2f + r * 0.15f;

			// Platforms: the still ones of every size, a breakable one, then moving ones higher up.
			int breakable = 3;
			region.m_platforms = new List<DataHolder_Region.SpawnChance>
			{
				NewChance(0, 25f), NewChance(1, 50f - r * 5f), NewChance(2, 70f - r * 5f),
				NewChance(breakable, 85f - r * 5f), NewChance(5 + (r % 3), 100f),
			};

			// Pickups (ids as in the pickup list): every kind, commoner ones first.
			region.m_pickups = new List<DataHolder_Region.SpawnChance>
			{
				NewChance(0, 20f), NewChance(1, 30f), NewChance(2, 45f), NewChance(3, 55f),
				NewChance(4, 65f), NewChance(5, 75f), NewChance(6, 88f), NewChance(7, 100f),
			};
			region.m_pickupHeightIncrement = 120f;
			region.m_pickupsSpeedRun = new List<DataHolder_Region.SpawnChance>
			{
				NewChance(0, 40f), NewChance(2, 70f), NewChance(4, 100f),
			};
			region.m_pickupSpeedRunHeightIncrementMin = 100;
			region.m_pickupSpeedRunHeightIncrementMax = 300;
			region.m_pickups2 = new List<DataHolder_Region.SpawnChance>
			{
				NewChance(6, 50f), NewChance(7, 100f),
			};
			region.m_pickup2HeightIncrement = 400f;

			region.m_enemyIndexes = r == 0 ? new List<int> { 0 } : new List<int> { 0, 1 };
			region.m_enemyHeightIncrement = 300f;
			region.m_randomGemPercent = 30f;
			region.m_gemIndexes = r < 2 ? new List<int> { 0, 0, 1 } : new List<int> { 0, 1, 2 };
			theme.m_region.Add(region);
		}
		InRegions.m_theme = new List<DataHolder_Region.Theme> { theme };
		InRegions.m_reviveJumpAnimation = Actor_Player.Jump.REVIVE;
		InRegions.m_reviveJumpHeight = 30;
		InRegions.m_reviveJumpSpeed = 15f;
	}

	private static DataHolder_Region.SpawnChance NewChance(int InIndex, float InPercentage)
	{
		DataHolder_Region.SpawnChance chance = new DataHolder_Region.SpawnChance();
		chance.m_index = InIndex;
		chance.m_percentage = InPercentage;
		return chance;
	}
	#endregion
}
