// The start: the prefabs of the "Game" scene, kept as templates under the inactive "Prefabs" root:
// platforms, walls, ground, points of interest, pickups, gems, enemies and their projectiles,
// monkeys, powerups, effects, the revive balloon and the UI tiles. Their models are blank
// placeholders (a child with a renderer, first under the actor, as Actor.Awake expects).
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScene
{
	#region Constants
	/// <summary>
	/// Height of a wall tile in world units (the next tile hangs at its "offset" node).
	/// </summary>
	private const float WallHeight = 25f;

	/// <summary>
	/// Names of the effect templates (FX actors, spawned in the "FX" pool).
	/// </summary>
	private static readonly string[] FXNames =
	{
		"FX_Jump", "FX_Destruct", "FX_Death", "FX_Impact", "FX_ImpactEnemy", "FX_ImpactProjectile", "FX_Armor",
		"FX_ShieldHitTiny", "FX_ShieldHitSmall", "FX_ShieldHit", "FX_ShieldHitLarge", "FX_ShieldHitGiant",
		"FX_PlatformLand", "FX_PlatformBreak",
	};
	#endregion

	#region Templates
	private static Dictionary<string, FX> m_fx = new Dictionary<string, FX>();
	private static GameObject m_balloon;
	private static GameObject m_nonePrefab;
	private static GameObject m_purchaseablePrefab;
	private static GameObject m_colorPickerPrefab;
	private static GameObject m_leaderboardFriendPrefab;

	private static List<Platform> m_platformPrefabs = new List<Platform>();
	private static List<Wall> m_wallStart = new List<Wall>();
	private static List<Wall> m_wallMiddle = new List<Wall>();
	private static List<Wall> m_wallEnd = new List<Wall>();
	private static GameObject m_groundPrefab;
	private static GameObject m_wallDecorPrefab;
	private static List<GameObject> m_poiPrefabs = new List<GameObject>();
	private static List<GameObject> m_pickupPrefabs = new List<GameObject>();
	private static List<GameObject> m_gemPrefabs = new List<GameObject>();
	private static GameObject m_enemyPrefab;
	private static GameObject m_monkeyPrefab;
	private static GameObject m_jetpackPrefab;
	private static GameObject m_magnetPrefab;
	private static GameObject m_shieldPrefab;
	#endregion

	#region Build
	/// <summary>
	/// Makes every template. The data holders (FillData) and the scene objects point at them.
	/// </summary>
	private static void BuildPrefabs(ObjectManager InObjects)
	{
		m_fx.Clear();
		foreach (string name in FXNames)
		{
			m_fx[name] = NewFX(name, 1f);
		}

		// The revive balloon: the player plays "Idle" on its Animation (on its root).
		m_balloon = NewPrefab("Balloon", true);
		Animation balloonAnimation = m_balloon.AddComponent<Animation>();
		AddClips(balloonAnimation, new string[] { "Idle" });

		BuildUITemplates();
		BuildLoadingScreen();
		BuildLevelTemplates();
		BuildPickupTemplates();
		BuildEnemyTemplates(InObjects.DataHolderEnemy);
		BuildMonkeyTemplate(InObjects.DataHolderMonkey);
		BuildPowerupTemplates();

		// Sparkles rising from the ground: a one-second effect spawned from the "FX" pool every 2 s.
		ParticleSystem sparkles = NewPrefab("FX_Sparkles", true).AddComponent<ParticleSystem>();
		sparkles.loop = false;
		sparkles.duration = 1f;
		ReallySimpleParticleSpawner spawner = NewRoot("ParticleSpawner").AddComponent<ReallySimpleParticleSpawner>();
		spawner.poolName = "FX";
		spawner.prefab = sparkles;
		spawner.spawnInterval = 2f;
	}

	/// <summary>
	/// The "none" shop tile, the shop tile, the colour swatch and the leaderboard row.
	/// </summary>
	private static void BuildUITemplates()
	{
		m_nonePrefab = NewPrefab("None", false);
		m_nonePrefab.AddComponent<UI_None>();

		// The shop tile: icon, price group with its label, lock group, owned and worn marks and
		// preview highlight.
		m_purchaseablePrefab = NewPrefab("Purchaseable", false);
		UI_ShopPurchaseable tile = m_purchaseablePrefab.AddComponent<UI_ShopPurchaseable>();
		Transform t = m_purchaseablePrefab.transform;
		tile.m_icon = NewChild<UISprite>("m_icon", t);
		tile.m_price = NewChild("m_price", t);
		tile.m_labelPrice = NewChild<UILabel>("m_labelPrice", tile.m_price.transform);
		tile.m_locked = NewChild("m_locked", t);
		tile.m_purchased = NewChild("m_purchased", t);
		tile.m_equipped = NewChild("m_equipped", t);
		tile.m_selected = NewChild("m_selected", t);
		tile.m_selected.SetActive(false);

		m_colorPickerPrefab = NewPrefab("ColorPicker", false);
		UI_ColorPicker colorPicker = m_colorPickerPrefab.AddComponent<UI_ColorPicker>();
		colorPicker.m_sprite = m_colorPickerPrefab.AddComponent<UISprite>();
		// A press on a swatch drags its strip; a newly centred swatch pops.
		m_colorPickerPrefab.AddComponent<UIDragPanelContents>();
		colorPicker.m_tweenBlob = m_colorPickerPrefab.AddComponent<TweenScale>();
		colorPicker.m_tweenBlob.from = new Vector3(1.3f, 1.3f, 1f);
		colorPicker.m_tweenBlob.duration = 0.3f;
		colorPicker.m_tweenBlob.enabled = false;

		m_leaderboardFriendPrefab = NewPrefab("LeaderboardFriend", false);
		UI_LeaderboardFriend friend = m_leaderboardFriendPrefab.AddComponent<UI_LeaderboardFriend>();
		friend.m_editColor = new Color(1f, 0.85f, 0.3f, 1f);
		friend.m_defaultColor = Color.white;
		friend.m_activeGameWoodColor = new Color(1f, 0.9f, 0.6f, 1f);
		friend.m_activeGameWoodColorFG = new Color(1f, 0.95f, 0.8f, 1f);
		friend.m_defaultGameWoodColor = new Color(0.8f, 0.6f, 0.4f, 1f);
		friend.m_defaultGameWoodColorFG = new Color(0.9f, 0.7f, 0.5f, 1f);
	}

	/// <summary>
	/// The loading screen prefab, which the game loads from Resources ("UI_Loading"): a fading
	/// panel with UI_Loading. Resources hands out the same asset for a path until the engine
	/// resets, so the asset gets its parts once.
	/// </summary>
	private static void BuildLoadingScreen()
	{
		GameObject asset = Resources.Load(SharedData.LoadingScreenResource) as GameObject;
		if (asset == null || asset.GetComponent<UI_Loading>() != null)
		{
			return;
		}
		asset.AddComponent<UIPanel>();
		TweenAlpha fade = asset.AddComponent<TweenAlpha>();
		fade.enabled = false;
		UI_Loading loading = asset.AddComponent<UI_Loading>();
		loading.m_tweens = new List<UITweener> { fade };
	}

	/// <summary>
	/// Platforms (unbreakable and breakable, still and moving, three sizes), wall tiles (start,
	/// middle, end) with their "offset" and "Camera_Locator" nodes and a decoration node, the
	/// ground and the points of interest.
	/// </summary>
	private static void BuildLevelTemplates()
	{
		m_platformPrefabs.Clear();
		// 0-9: every type and size, still (0-4) and moving (5-9). 10-35: cheap copies. EXTREME
		// draws only 10, 11 (region 0-1), 33, 34 (region 2), 26 (region 3) and 13 (region 4): small
		// unbreakable ones there, still at first and faster higher up; a breakable one there would
		// be drawn again and again (LevelManager redraws breakables on uniform draws).
		Platform.ESize[] sizes = { Platform.ESize.SMALL, Platform.ESize.MEDIUM, Platform.ESize.LARGE };
		for (int moving = 0; moving < 2; moving++)
		{
			float speed = moving == 1 ? 1f : 0f;
			for (int i = 0; i < sizes.Length; i++)
			{
				m_platformPrefabs.Add(NewPlatform(Platform.EPlatformType.UNBREAKABLE, sizes[i], speed * (1f + i * 0.5f)));
			}
			m_platformPrefabs.Add(NewPlatform(Platform.EPlatformType.BREAKABLE, Platform.ESize.MEDIUM, speed));
			m_platformPrefabs.Add(NewPlatform(Platform.EPlatformType.BREAKABLE, Platform.ESize.SMALL, speed * 1.5f));
		}
		Dictionary<int, float> extreme = new Dictionary<int, float> { { 10, 0f }, { 11, 0f }, { 13, 1f }, { 26, 1.5f }, { 33, 2f }, { 34, 2f } };
		for (int i = m_platformPrefabs.Count; i < 36; i++)
		{
			if (extreme.ContainsKey(i))
			{
				m_platformPrefabs.Add(NewPlatform(Platform.EPlatformType.UNBREAKABLE, Platform.ESize.SMALL, extreme[i]));
			}
			else
			{
				Platform.EPlatformType type = i % 10 == 2 ? Platform.EPlatformType.BREAKABLE : Platform.EPlatformType.UNBREAKABLE;
				m_platformPrefabs.Add(NewPlatform(type, sizes[i % 3], i % 2 == 1 ? 1f : 0f));
			}
		}

		m_wallStart.Clear();
		m_wallMiddle.Clear();
		m_wallEnd.Clear();
		m_wallStart.Add(NewWall("Wall_intro"));
		m_wallMiddle.Add(NewWall("Wall_Middle_A"));
		m_wallMiddle.Add(NewWall("Wall_Middle_B"));
		m_wallEnd.Add(NewWall("Wall_End"));

		m_wallDecorPrefab = NewPrefab("WallDecor", false);

		m_groundPrefab = NewPrefab("Ground", true);
		Ground ground = m_groundPrefab.AddComponent<Ground>();
		ground.m_jumpable = true;
		ground.m_width = 20f;
		ground.m_height = 1f;
		ground.m_offset = new Vector3(0f, -0.5f, 0f);

		m_poiPrefabs.Clear();
		string[] poiNames = { "POI_Balloon", "POI_Moon", "POI_Planet" };
		for (int i = 0; i < poiNames.Length; i++)
		{
			GameObject poiGO = NewPrefab(poiNames[i], true);
			PointOfInterest poi = poiGO.AddComponent<PointOfInterest>();
			poi.m_audioLoop = i == 0 ? "POI Loop" : "";
			m_poiPrefabs.Add(poiGO);
		}
	}

	/// <summary>
	/// The pickups in pickup-list order (spring, fan, trampoline, cannon, rocket, jetpack, magnet,
	/// shield; LevelManager knows magnet as 6 and shield as 7) and the gems.
	/// </summary>
	private static void BuildPickupTemplates()
	{
		m_pickupPrefabs.Clear();

		GameObject springGO = NewPickup("Bonus_Spring");
		Bonus_Spring spring = springGO.AddComponent<Bonus_Spring>();
		SetBonus(spring, Bonus.EType.SPRING, 20, 14f, 1f, 0.4f);
		spring.m_animIdle = "Spring_Idle";
		spring.m_animJump = "Spring_Jump";
		AddModelClips(springGO, spring.m_animIdle, spring.m_animJump);
		m_pickupPrefabs.Add(springGO);

		GameObject fanGO = NewPickup("Bonus_Fan");
		NewChild("blades", fanGO.transform.GetChild(0)).AddComponent<MeshRenderer>();
		Bonus_Fan fan = fanGO.AddComponent<Bonus_Fan>();
		SetBonus(fan, Bonus.EType.FAN, 25, 15f, 1f, 1f);
		fan.m_bladesRotator = "blades";
		m_pickupPrefabs.Add(fanGO);

		GameObject trampolineGO = NewPickup("Bonus_Trampoline");
		Bonus_Trampoline trampoline = trampolineGO.AddComponent<Bonus_Trampoline>();
		SetBonus(trampoline, Bonus.EType.TRAMPOLINE, 30, 16f, 1f, 0.4f);
		trampoline.m_animIdle = "Trampoline_Idle";
		trampoline.m_animJump = "Trampoline_Jump";
		AddModelClips(trampolineGO, trampoline.m_animIdle, trampoline.m_animJump);
		m_pickupPrefabs.Add(trampolineGO);

		GameObject cannonGO = NewPickup("Bonus_Cannon");
		NewChild("barrel", cannonGO.transform.GetChild(0)).AddComponent<MeshRenderer>();
		Bonus_Cannon cannon = cannonGO.AddComponent<Bonus_Cannon>();
		SetBonus(cannon, Bonus.EType.CANNON, 40, 20f, 1f, 1f);
		cannon.m_rotatorName = "barrel";
		cannon.m_prefabShootFX = NewPrefab("FX_CannonShoot", true);
		m_pickupPrefabs.Add(cannonGO);

		GameObject rocketGO = NewPickup("Bonus_Rocket");
		NewChild("fx_attach", rocketGO.transform.GetChild(0));
		Bonus_Rocket rocket = rocketGO.AddComponent<Bonus_Rocket>();
		SetBonus(rocket, Bonus.EType.ROCKET, 60, 20f, 1f, 1f);
		rocket.m_animIdle = "Rocket_Idle";
		rocket.m_animMove = "Rocket_Move";
		AddModelClips(rocketGO, rocket.m_animIdle, rocket.m_animMove);
		rocket.m_prefabLaunchFX = NewPrefab("FX_RocketLaunch", true);
		rocket.m_prefabLoopFX = NewPrefab("FX_RocketLoop", true);
		m_pickupPrefabs.Add(rocketGO);

		GameObject jetpackGO = NewPickup("Bonus_Jetpack");
		Bonus_Jetpack jetpack = jetpackGO.AddComponent<Bonus_Jetpack>();
		SetBonus(jetpack, Bonus.EType.JETPACK, 50, 18f, 0.6f, 0.6f);
		jetpack.m_attachmentNode = "Back";
		jetpack.m_loopFX = NewChild("m_loopFX", jetpackGO.transform);
		m_pickupPrefabs.Add(jetpackGO);

		GameObject magnetGO = NewPickup("Bonus_Magnet");
		Bonus_Magnet magnet = magnetGO.AddComponent<Bonus_Magnet>();
		SetBonus(magnet, Bonus.EType.MAGNET, 0, 1f, 0.6f, 0.6f);
		magnet.m_attachmentNode = "Hands";
		m_pickupPrefabs.Add(magnetGO);

		GameObject shieldGO = NewPickup("Bonus_Shield");
		Bonus_Shield shield = shieldGO.AddComponent<Bonus_Shield>();
		SetBonus(shield, Bonus.EType.SHIELD, 0, 1f, 0.6f, 0.6f);
		shield.m_attachmentNode = "OffsetBase";
		m_pickupPrefabs.Add(shieldGO);

		// Gems: a small, a middle and a big one.
		m_gemPrefabs.Clear();
		int[] values = { 1, 5, 25 };
		string[] names = { "Gem_Green", "Gem_Blue", "Gem_Gold" };
		for (int i = 0; i < values.Length; i++)
		{
			GameObject gemGO = NewPickup(names[i]);
			Bonus_Gem gem = gemGO.AddComponent<Bonus_Gem>();
			gem.m_jumpable = false;
			gem.m_width = 1f;
			gem.m_height = 1f;
			gem.m_value = values[i];
			gem.m_audio = "Gem Pickup";
			gem.m_posOffset = new Vector3(0f, 0.6f, 0f);
			m_gemPrefabs.Add(gemGO);
		}
	}

	/// <summary>
	/// The enemy (one template; the enemy data says whether it shoots), its portal effect (pooled
	/// in "Enemies") and its projectile with the hit effect.
	/// </summary>
	private static void BuildEnemyTemplates(DataHolder_Enemy InEnemies)
	{
		GameObject portalGO = NewPrefab("FX_PortalIn", true);
		portalGO.AddComponent<FX_Portal>();

		GameObject projectileGO = NewPrefab("Enemy_Projectile", true);
		Enemy_Projectile projectile = projectileGO.AddComponent<Enemy_Projectile>();
		projectile.m_width = 0.4f;
		projectile.m_height = 0.4f;
		projectile.m_damage = 100f;
		projectile.m_fxEndEvent = NewPrefab("FX_ProjectileHit", true);

		m_enemyPrefab = NewPrefab("Enemy_Phantom", true);
		Enemy enemy = m_enemyPrefab.AddComponent<Enemy>();
		enemy.m_jumpable = false;
		enemy.m_width = 1f;
		enemy.m_height = 1f;
		enemy.m_portalIn = portalGO;
		enemy.m_projectile = projectileGO;
		GameObject notification = NewChild("m_canShootNotification", m_enemyPrefab.transform);
		notification.SetActive(false);
		enemy.m_canShootNotification = notification;

		List<string> clips = new List<string>();
		clips.AddRange(InEnemies.m_animIdle);
		clips.AddRange(InEnemies.m_animLookL);
		clips.AddRange(InEnemies.m_animLookR);
		clips.AddRange(InEnemies.m_animSpawnIn);
		clips.AddRange(InEnemies.m_animHit);
		clips.AddRange(InEnemies.m_animAttack);
		AddClips(m_enemyPrefab.transform.GetChild(0).gameObject.AddComponent<Animation>(), clips);
	}

	/// <summary>
	/// The monkey: its model has the Animation with the idle and throw clips and the two hand
	/// nodes the gems are held at.
	/// </summary>
	private static void BuildMonkeyTemplate(DataHolder_Monkey InMonkeys)
	{
		m_monkeyPrefab = NewPrefab("Monkey", true);
		m_monkeyPrefab.AddComponent<Monkey>();
		Transform model = m_monkeyPrefab.transform.GetChild(0);
		NewChild("lhand_accessory_attach", model);
		NewChild("rhand_accessory_attach", model);
		List<string> clips = new List<string>();
		clips.AddRange(InMonkeys.m_idle);
		clips.AddRange(InMonkeys.m_throw);
		AddClips(model.gameObject.AddComponent<Animation>(), clips);
	}

	/// <summary>
	/// The shop powerups the menu puts on the player: jetpack, magnet and shield.
	/// </summary>
	private static void BuildPowerupTemplates()
	{
		m_jetpackPrefab = NewPrefab("Powerup_Jetpack", false);
		Powerup_Jetpack jetpack = m_jetpackPrefab.AddComponent<Powerup_Jetpack>();
		jetpack.m_multiplier = 20;
		jetpack.m_accelMultiplier = 15f;

		m_magnetPrefab = NewPrefab("Powerup_Magnet", false);
		Powerup_Magnet magnet = m_magnetPrefab.AddComponent<Powerup_Magnet>();
		magnet.Lifetime = 15f;

		m_shieldPrefab = NewPrefab("Powerup_Shield", false);
		Powerup_Shield shield = m_shieldPrefab.AddComponent<Powerup_Shield>();
		shield.Lifetime = 15f;
	}
	#endregion

	#region Template helpers
	private static FX NewFX(string InName, float InLifeTime)
	{
		GameObject go = NewPrefab(InName, true);
		FX fx = go.AddComponent<FX>();
		fx.m_lifeTime = InLifeTime;
		fx.m_trackPlayerMovement = true;
		return fx;
	}

	/// <summary>
	/// A platform: a landing box (jumpable) over its blank model; a size sets its width.
	/// </summary>
	private static Platform NewPlatform(Platform.EPlatformType InType, Platform.ESize InSize, float InMoveSpeed)
	{
		string name = "Platform_" + InType + "_" + InSize + (InMoveSpeed > 0f ? "_Moving" : "") + "_" + m_platformPrefabs.Count;
		GameObject go = NewPrefab(name, true);
		Platform platform = go.AddComponent<Platform>();
		platform.m_type = InType;
		platform.m_size = InSize;
		platform.m_moveSpeed = InMoveSpeed;
		platform.m_jumpable = true;
		platform.m_width = 1f + (int)InSize * 0.5f;
		platform.m_height = 0.3f;
		platform.m_audioJump = InType == Platform.EPlatformType.BREAKABLE ? "Platform Break" : "Platform Land";
		platform.m_fxJump = m_fx["FX_PlatformLand"];
		platform.m_fxDestruct = InType == Platform.EPlatformType.BREAKABLE ? m_fx["FX_PlatformBreak"] : null;
		return platform;
	}

	/// <summary>
	/// A wall tile: its model has renderers along its height, the "offset" node where the next
	/// tile goes, the "Camera_Locator" that frames the menu, and a decoration node.
	/// </summary>
	private static Wall NewWall(string InName)
	{
		GameObject go = NewPrefab(InName, true);
		Transform model = go.transform.GetChild(0);
		for (int i = 1; i < 5; i++)
		{
			GameObject segment = NewChild("Segment_" + i, model);
			segment.transform.localPosition = new Vector3(0f, i * WallHeight / 5f, 0f);
			segment.AddComponent<MeshRenderer>();
		}
		GameObject offset = NewChild("offset", model);
		offset.transform.localPosition = new Vector3(0f, WallHeight, 0f);
		GameObject locator = NewChild("Camera_Locator", model);
		locator.transform.localPosition = new Vector3(0f, 1.5f, 5f);
		GameObject decor = NewChild("decor_node", model);
		decor.transform.localPosition = new Vector3(2f, 8f, 0f);
		return go.AddComponent<Wall>();
	}

	private static GameObject NewPickup(string InName)
	{
		return NewPrefab(InName, true);
	}

	private static void SetBonus(Bonus InBonus, Bonus.EType InType, int InJumpHeight, float InJumpAccel, float InWidth, float InHeight)
	{
		InBonus.m_type = InType;
		InBonus.m_jumpMultiplier = InJumpHeight;
		InBonus.m_jumpAccelMultiplier = InJumpAccel;
		InBonus.m_jumpable = false;
		InBonus.m_width = InWidth;
		InBonus.m_height = InHeight;
		InBonus.m_posOffset = new Vector3(0f, 0.3f, 0f);
	}

	/// <summary>
	/// An Animation on the template's model with the named clips.
	/// </summary>
	private static void AddModelClips(GameObject InPrefab, params string[] InClips)
	{
		AddClips(InPrefab.transform.GetChild(0).gameObject.AddComponent<Animation>(), InClips);
	}
	#endregion
}
