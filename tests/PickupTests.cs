/*
 * Tests of pickups, powerups, enemies, monkeys and effects during a run, on a scene built with
 * altered region data. Start hooks EngineLoop.SceneBuilder so that, after GameScene.BuildScene,
 * every region of the first theme gets platform index 0, the pickup asked for (none when the index
 * is negative), no enemies and a pickup height increment of 10000. It then applies the optional
 * InData change. Tests press Play, step frames with Until until a condition holds, and read
 * private fields by reflection through Field and Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Region = DataHolder_Region.Region;
using Damage = Actor_Player.EDamageType;
using Dir = Enemy_Projectile.EDirection;

/// <summary>
/// Pickups, powerups, enemies, monkeys and effects in a run. Start builds the scene with data of
/// its choice: still platforms only, the first one (right above the player) with pickup InPickup.
/// </summary>
public class PickupTests
{
	private static ObjectManager O { get { return Core.GameManager.ObjectManager; } }
	private static Actor_Player P { get { return O.Player; } }
	private static LevelManager L { get { return O.LevelManager; } }

	/// <summary>
	/// A new save folder and cleared state come first, so saved totals such as gems start empty.
	/// Seed 1 makes Random repeat across runs. The builder runs when LoadLevel loads the scene, and
	/// the six frames let it run before the test looks at it.
	/// </summary>
	private static void Start(int InPickup, Action<ObjectManager, Region> InData = null)
	{
		TestGame.NewSaveFolder();
		TestGame.Clear();
		HostRuntime.StartServers();
		UnityEngine.Random.seed = 1;
		EngineLoop.SceneBuilder = InName =>
		{
			GameScene.BuildScene(InName);
			foreach (Region r in GameScene.Objects.DataHolderRegion.m_theme[0].m_region)
			{
				r.m_platforms = Chances(0);
				r.m_pickups = InPickup < 0 ? Chances() : Chances(InPickup);
				r.m_pickupHeightIncrement = 10000f;
				r.m_enemyIndexes.Clear();
				// InData runs once per region, after the defaults above, so it can override them.
				InData?.Invoke(GameScene.Objects, r);
			}
		};
		Application.LoadLevel(GameScene.SceneName);
		EngineLoop.Frames(6);
	}

	/// <summary>
	/// Each index gets a 100 percent chance; with no arguments the list is empty, so no pickups
	/// spawn.
	/// </summary>
	private static List<DataHolder_Region.SpawnChance> Chances(params int[] InIndexes)
	{
		return InIndexes.Select(i => new DataHolder_Region.SpawnChance { m_index = i, m_percentage = 100f }).ToList();
	}

	private static void Play()
	{
		// Play also closes the tutorial that appears on the first run of a fresh save.
		TestGame.Run("press UI_Menu.BtnClicked_Play", "press UI_TopBar.BtnClicked_TutorialClose");
	}

	/// <summary>
	/// Steps at most 1200 frames, then asserts the condition and that no exception was logged. A
	/// state never reached fails the test instead of looping forever.
	/// </summary>
	private static void Until(Func<bool> InCondition)
	{
		for (int i = 0; i < 1200 && !InCondition(); i++)
		{
			EngineLoop.Frame();
		}
		Assert.True(InCondition());
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	/// <summary>
	/// Reads a private instance field by name. A value already of type T is returned as it is; any
	/// other value is converted from its ToString text with Convert.ChangeType.
	/// </summary>
	private static T Field<T>(object InObject, string InName)
	{
		object value = InObject.GetType().GetField(InName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(InObject);
		return value is T ? (T)value : (T)Convert.ChangeType(value.ToString(), typeof(T));
	}

	private static int Count(string InCounter)
	{
		return Field<int>(P, InCounter);
	}

	private static Enemy SpawnEnemy(float InX, bool InShoots)
	{
		Enemy enemy = SharedData.Spawn(O.DataHolderEnemy.m_prefabEnemy.transform, new Vector3(InX, 3f, 0f), Quaternion.identity, "Enemies").GetComponent<Enemy>();
		enemy.SetCanShoot(InShoots, 1f, 3f);
		return enemy;
	}

	/// <summary>
	/// Waits for the player to die and returns the m_modeOfDeath field, which tests compare with
	/// Damage values.
	/// </summary>
	private static int Death()
	{
		Until(() => !P.Alive);
		return Count("m_modeOfDeath");
	}

	[Theory]
	[InlineData(0, "Spring_Jump", "m_springs")]
	[InlineData(1, null, "m_fans")]
	[InlineData(2, "Trampoline_Jump", "m_trampolines")]
	public void SpringTrampolineAndFanLaunchACountedJump(int InID, string InClip, string InCounter)
	{
		// Index 0 is the spring, 1 the fan and 2 the trampoline; the fan has no clip, so its blade
		// rotation changing is checked instead. The extra frame after use lets the launch set the
		// jump apex.
		Start(InID);
		Bonus bonus = L.BonusesOnScreen[0];
		Bonus_Fan fan = bonus as Bonus_Fan;
		Quaternion blades = fan != null ? fan.m_blades.rotation : Quaternion.identity;
		Play();
		Until(() => L.BonusesUsed[InID] == 1);
		EngineLoop.Frame();

		Assert.True(fan != null ? blades != fan.m_blades.rotation : bonus.AnimComponent.IsPlaying(InClip));
		Assert.Equal(bonus.m_jumpMultiplier, P.CurrentJumpApex);
		Assert.Equal(1, Count(InCounter));
	}

	[Fact]
	public void CannonTakesThePlayerInTurnsUpAndFires()
	{
		Start(3);
		Bonus_Cannon cannon = (Bonus_Cannon)L.BonusesOnScreen[0];
		float tilt = Quaternion.Angle(cannon.m_rotator.rotation, Quaternion.identity);
		Play();
		// The player is first parented to the cannon with its animal hidden, then released. By
		// then the rotator's angle from identity must be under half of its starting tilt.
		Until(() => P.transform.parent == cannon.transform);
		Assert.Equal(1, L.BonusesUsed[3]);
		Assert.False(P.m_animalObject.gameObject.activeSelf);
		Until(() => P.transform.parent == null);
		EngineLoop.Frame();

		Assert.True(Quaternion.Angle(cannon.m_rotator.rotation, Quaternion.identity) < tilt / 2f);
		Assert.Equal(cannon.m_jumpMultiplier, P.CurrentJumpApex);
		Assert.Equal(1, Count("m_cannons"));
	}

	[Theory]
	[InlineData(4, "m_rockets")]
	[InlineData(5, "m_jetpackPickups")]
	public void RocketAndJetpackRideUpAndDropOffOnTheFall(int InID, string InCounter)
	{
		Start(InID);
		Bonus ride = L.BonusesOnScreen[0];
		Play();
		Until(() => P.AttachedBonus == ride);
		// Tilting 0.5 for 30 frames makes the rocket (index 4) lean, checked against 337.5 degrees
		// on z within 8, that is about 22.5 degrees one way. The rocket is parented to the player
		// itself, the jetpack (5) to the child "Back". Once the player falls, the ride detaches
		// and despawns.
		TestGame.Run("tilt 0.5", "frames 30");

		Assert.Equal(ride.m_jumpMultiplier, P.CurrentJumpApex);
		Assert.Equal(InID == 4 ? P.transform : P.transform.FindChildByName("Back"), ride.transform.parent);
		Assert.True(InID == 5 || Mathf.Abs(ride.transform.localEulerAngles.z - 337.5f) < 8f);
		Until(() => P.Falling);
		EngineLoop.Frame();

		Assert.Null(P.AttachedBonus);
		Assert.False(ride.Spawned);
		Assert.Equal(1, L.BonusesUsed[InID]);
		Assert.Equal(1, Count(InCounter));
	}

	[Fact]
	public void WornMagnetPullsGemsForItsLifetime()
	{
		// Gems at 100 percent give the magnet something to pull before it despawns and clears
		// MagnetPickup.
		Start(6, (o, r) => r.m_randomGemPercent = 100f);
		Bonus_Magnet magnet = (Bonus_Magnet)L.BonusesOnScreen[0];
		Play();
		Until(() => P.MagnetPickup == magnet);
		Until(() => L.GemsOnScreen.Any(g => g.MovingToPlayer));
		Until(() => !magnet.Spawned);

		Assert.Null(P.MagnetPickup);
		Assert.Equal(1, L.BonusesUsed[6]);
		Assert.Equal(1, Count("m_magnetPickups"));
	}

	[Fact]
	public void WornShieldTakesEnemyHitsForItsLifetime()
	{
		Start(7);
		Bonus_Shield shield = (Bonus_Shield)L.BonusesOnScreen[0];
		Play();
		Until(() => P.ShieldPickup == shield);
		// An enemy at x 0 reaches its attack while the shield is worn, yet health stays at 100.
		Enemy enemy = SpawnEnemy(0f, false);
		Until(() => Field<bool>(enemy, "m_attack"));

		Assert.Equal(100f, P.Health);
		Assert.Equal(1, Count("m_shieldPickups"));
		Until(() => !shield.Spawned);
		Assert.Null(P.ShieldPickup);
	}

	[Fact]
	public void GemAddsItsValueToTheRunAndTheSavedTotal()
	{
		// No bonus pickup, gems only; the gained value must equal the gem's value both in the run
		// and in the saved total, and survive a restart.
		Start(-1, (o, r) => r.m_randomGemPercent = 100f);
		Bonus_Gem gem = L.GemsOnScreen[0];
		Play();
		Until(() => L.GemsGained > 0);

		Assert.False(gem.Spawned);
		Assert.Equal(gem.m_value, (int)L.GemsGained);
		Assert.Equal(gem.m_value, (int)Core.StatManager.GetGems());
		TestGame.Run("quit");
		TestGame.Restart();
		Assert.Equal(gem.m_value, (int)Core.StatManager.GetGems());
	}

	[Fact]
	public void MonkeyThrowsItsGemsOneByOneToTheNearPlayer()
	{
		Start(-1, (o, r) =>
		{
			r.m_randomGemPercent = 0f;
			o.DataHolderMonkey.m_monkeys = new List<DataHolder_Monkey.MonkeyInfo> { new DataHolder_Monkey.MonkeyInfo { m_spawnOnce = true, m_gemIndex = 1, m_gemAmount = 2 } };
		});
		Monkey monkey = Object.FindObjectOfType<Monkey>();
		Play();
		// After the first throw GemsGained is still 0, so a thrown gem counts only once it
		// arrives.
		Until(() => Field<int>(monkey, "m_gemsThrown") == 1);
		Assert.Equal(0, (int)L.GemsGained);
		Until(() => L.GemsGained == 10);

		Assert.Equal(2, Field<int>(monkey, "m_gemsThrown"));
	}

	[Fact]
	public void EnemyPortalsInIdlesAndKillsOnTouch()
	{
		Start(-1);
		Play();
		Enemy enemy = SpawnEnemy(0f, false);
		Until(() => enemy.AnimComponent.IsPlaying("Phantom_SpawnIn"));
		FX_Portal portal = Field<Transform>(enemy, "m_spawnedPortalIn").GetComponent<FX_Portal>();

		Assert.True(portal.Spawned);
		// The spawn-in portal appears at the enemy's position and despawns after the enemy has
		// idled and killed the player by touch.
		Assert.Equal(enemy.transform.position, portal.transform.position);
		Until(() => enemy.AnimComponent.IsPlaying("Phantom_Idle"));
		Assert.Equal((int)Damage.ENEMY, Death());
		Until(() => !portal.Spawned);
	}

	[Fact]
	public void ShooterFiresLeftAndRightShotsThatMoveExpireAndKill()
	{
		Start(-1);
		Play();
		SpawnEnemy(0.9f, true);
		Enemy_Projectile shot = null;
		// Waits for a projectile going RIGHT from a shooter at x 0.9. Ten frames later it must be
		// 0.5 units further, 0.05 per frame, compared to two decimals.
		Until(() => (shot = Object.FindObjectsOfType<Enemy_Projectile>().FirstOrDefault(p => Field<Dir>(p, "m_direction") == Dir.RIGHT)) != null);
		float x = shot.transform.position.x;
		EngineLoop.Frames(10);

		Assert.Equal(x + 0.5f, shot.transform.position.x, 2);
		Assert.Equal((int)Damage.PROJECTILE, Death());
		Until(() => !shot.Spawned);
	}

	/// <summary>
	/// Buys, equips and gives uses to the shop entries at the given indexes, then goes back to the
	/// menu. Items not used at the start later report 2 uses left, the count these two
	/// SetPowerupUses calls leave.
	/// </summary>
	private static List<DataHolder_Shop.ShopData> Equip(params int[] InIDs)
	{
		List<DataHolder_Shop.ShopData> items = InIDs.Select(i => O.DataHolderShop.m_shopData[i]).ToList();
		foreach (DataHolder_Shop.ShopData item in items)
		{
			Core.StatManager.SetShopDataIsPurchased(item, true);
			Core.StatManager.ExternalSaveShopDataIsEquipped(item, true);
			Core.StatManager.SetPowerupUses(item);
			Core.StatManager.SetPowerupUses(item);
		}
		TestGame.Run("press UI_Menu.BtnClicked_Back");
		return items;
	}

	/// <summary>
	/// Changes the lifetimes on the prefabs of the first shield and magnet data entries, and
	/// returns the magnet so callers can tune it further.
	/// </summary>
	private static Powerup_Magnet Lifetimes(ObjectManager InObjects, float InMagnet, float InShield)
	{
		InObjects.DataHolderPowerups.m_powerupShields[0].m_prefabInfo.GetComponent<Powerup_Shield>().Lifetime = InShield;
		Powerup_Magnet magnet = InObjects.DataHolderPowerups.m_powerupMagnets[0].m_prefabInfo.GetComponent<Powerup_Magnet>();
		magnet.Lifetime = InMagnet;
		return magnet;
	}

	[Theory]
	[InlineData(0, 1, 3)]
	[InlineData(1, 1, 3)]
	[InlineData(2, 2, 0)]
	[InlineData(3, 2, 0)]
	[InlineData(4, 2, 0)]
	public void EquippedPowerupsAreUsedAtStartOnlyInJumpAndSurvivor(int InMode, int InUsesLeft, int InEvents)
	{
		// One-second lifetimes let the powerups end quickly. Modes 0 and 1 (JUMP, SURVIVOR) use
		// the items at start: 1 use left, 3 "game_powerup" analytics lines and a first jump apex
		// of 20. The other modes leave 2 uses, log no event and jump 10.
		Start(-1, (o, r) => Lifetimes(o, 1f, 1f));
		List<DataHolder_Shop.ShopData> items = Equip(13, 15, 16);
		for (int i = 0; i < InMode; i++)
		{
			TestGame.Run("press UI_Menu.BtnClicked_ModeNext");
		}
		Play();
		Until(() => P.CurrentJumpApex > 0);
		Assert.Equal(InEvents > 0 ? 20 : 10, P.CurrentJumpApex);
		Until(() => P.Magnet == null && P.Shield == null && P.Jetpack == null);

		Assert.All(items, i => Assert.Equal(InUsesLeft, (int)Core.StatManager.GetPowerupUses(i)));
		// Counts the private analytics log entries that contain "game_powerup".
		Assert.Equal(InEvents, Field<List<string>>(AnalyticsControl.instance, "_analyticList").Count(l => l.Contains("game_powerup")));
	}

	[Fact]
	public void EquippedMagnetAndShieldWorkForTheirLifetime()
	{
		// Magnet lifetime 2 and shield 3, with a 50-unit range and slow pull. The enemy's attack
		// must land while both are on, and after the magnet ends no gem may still be moving to the
		// player.
		Start(-1, (o, r) =>
		{
			r.m_randomGemPercent = 100f;
			Powerup_Magnet magnet = Lifetimes(o, 2f, 3f);
			magnet.m_range = 50f;
			magnet.m_suckSpeed = 0.5f;
		});
		Equip(15, 16);
		Play();
		Enemy enemy = SpawnEnemy(0f, false);
		Until(() => Field<bool>(enemy, "m_attack"));

		Assert.Equal(100f, P.Health);
		Assert.True(L.GemsOnScreen.Count(g => g.MovingToPlayer) > 1);
		Until(() => P.Magnet == null);
		Assert.DoesNotContain(L.GemsOnScreen, g => g.MovingToPlayer);
	}

	[Fact]
	public void EffectsComeFromTheirPoolFollowTheScrollAndGoBack()
	{
		Start(-1);
		Play();
		Until(() => P.CurrentJumpApex > 0);
		// The jump effect spawned at the first jump must end more than 0.4 units lower once height
		// passes 5, then return to its pool.
		FX fx = Object.FindObjectsOfType<FX>().First(f => f.Spawned && f.name.StartsWith("FX_Jump"));
		float y = fx.transform.position.y;
		Until(() => L.HeightGainedInt > 5);

		Assert.True(fx.transform.position.y < y - 0.4f);
		Until(() => !fx.Spawned);
	}

	[Fact]
	public void ParticleSpawnerSpawnsFromItsPoolEveryInterval()
	{
		Start(-1);
		// One sparkle system at start, none after 1.5 seconds, and one again after a further
		// second.
		Func<int> live = () => Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name.StartsWith("FX_Sparkles"));
		Assert.Equal(1, live());
		TestGame.Run("seconds 1.5");
		Assert.Equal(0, live());
		TestGame.Run("seconds 1");
		Assert.Equal(1, live());
	}
}
