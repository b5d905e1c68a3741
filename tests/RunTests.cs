/*
 * Tests of a run, from the menu through climbing to the fall. NewGame seeds Random before
 * TestGame.Start so a seed gives the same level, and resets the static records that Climb fills.
 * Climb acts as an autopilot: each frame it picks a platform below the player, tilts toward it,
 * steps one frame, then records vanished platforms and queued toasts. ReviveJump builds on Play
 * and Climb to reach great heights fast for the toast, achievement and wall tests.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// A run: start, climb, steer, height toasts and achievements, the fall.
/// </summary>
public class RunTests
{
	private static ObjectManager Objects
	{
		get { return Core.GameManager.ObjectManager; }
	}

	/// <summary>
	/// A new game (the level comes from the seed) in the menu.
	/// </summary>
	private static void NewGame(int InSeed)
	{
		// The seed goes in before Start so level generation uses it. The statics are cleared here
		// because they outlive a single test.
		UnityEngine.Random.seed = InSeed;
		TestGame.Start();
		AudioController.ClearHistory();
		s_goneAbove.Clear();
		s_toasts.Clear();
		s_frames = 0;
	}

	/// <summary>
	/// A new game with the tutorial seen and Play pressed.
	/// </summary>
	private static void Play(int InSeed)
	{
		NewGame(InSeed);
		Core.StatManager.SetTutorial(true);
		TestGame.Run("press UI_Menu.BtnClicked_Play");
	}

	/// <summary>
	/// Filled by Climb: platforms that left the level list while above y 0, toast keys seen, and
	/// frames climbed since NewGame.
	/// </summary>
	private static readonly List<Platform> s_goneAbove = new List<Platform>();
	private static readonly HashSet<string> s_toasts = new HashSet<string>();
	private static int s_frames;

	/// <summary>
	/// Frames with tilt toward the highest platform below the player (or none); notes the
	/// platforms gone while above y 0 and every toast queued.
	/// </summary>
	private static void Climb(int InFrames, bool InSteer = true)
	{
		for (int f = 0; f < InFrames; f++)
		{
			// The frame count spans every Climb call since NewGame, so a test stuck short of its
			// goal fails at 4000 frames.
			Assert.True(++s_frames < 4000, "the run takes too long");
			Vector3 p = Objects.Player.transform.position;
			Platform best = null;
			float bestScore = float.MinValue;
			foreach (Platform pl in Objects.LevelManager.Platforms)
			{
				// Breakable ones close below come first.
				float y = pl.transform.position.y;
				// Only platforms below the player are candidates; a breakable one within 3 units
				// below gets 5 added. With the player at y 10, a breakable at 8 scores 13 and
				// beats an unbreakable at 9. A breakable at 6 gets no bonus, since 6 is not above
				// 7.
				float score = y + (pl.m_type == Platform.EPlatformType.BREAKABLE && y > p.y - 3f ? 5f : 0f);
				if (y < p.y && score > bestScore)
				{
					best = pl;
					bestScore = score;
				}
			}
			// The tilt is twice the sideways gap, clamped to -1..1: a gap of 0.3 gives 0.6, and a
			// gap of 1 gives 1 instead of 2. The invariant culture keeps the decimal point in the
			// command.
			float tilt = best == null || !InSteer ? 0f : Mathf.Clamp((best.transform.position.x - p.x) * 2f, -1f, 1f);
			// The snapshot taken before the frame is compared with the list after it to spot
			// platforms removed during that frame.
			List<Platform> before = new List<Platform>(Objects.LevelManager.Platforms);
			TestGame.Run("tilt " + tilt.ToString(CultureInfo.InvariantCulture), "frames 1");
			s_goneAbove.AddRange(before.FindAll(c => !Objects.LevelManager.Platforms.Contains(c) && c.transform.position.y > 0f));
			Objects.Toast.m_toasts.ForEach(t => s_toasts.Add(t.m_locKey));
		}
	}

	[Fact]
	public void PlayGoesFromTheTutorialThroughTheStartClipToTheFirstJumpOverANewLevel()
	{
		NewGame(2);
		// On a fresh save Play shows the tutorial first. Closing it prints nothing and leaves the
		// state in transition; one more frame makes it GAMEPLAY with the Start clip.
		Assert.Contains("m_tutorial", TestGame.Run("press UI_Menu.BtnClicked_Play", "show"));
		Assert.Equal("", TestGame.Run("press m_tutorial/Btn_Close.OnClick"));
		Assert.DoesNotContain("m_tutorial", TestGame.Run("show"));
		Assert.Equal(StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY, Core.StatManager.LocalStateManager);
		TestGame.Run("frames 1");
		Assert.Equal(StatManager.ELocalStateManager.GAMEPLAY, Core.StatManager.LocalStateManager);
		Assert.True(Objects.Player.AnimComponent.IsPlaying("Start"));

		LevelManager level = Objects.LevelManager;
		// Seed 2 gives 20 platforms and 3 walls, the first platform at (0, 3). Every platform name
		// begins with a prefab name from region 0's table, and its X lies within the bound.
		Assert.Equal(20, level.Platforms.Count);
		Assert.Equal(3, Object.FindObjectsOfType<Wall>().Length);
		Assert.Equal(new Vector2(0f, 3f), new Vector2(level.Platforms[0].Moveable.CoordX, level.Platforms[0].Moveable.CoordY));
		List<string> table = Objects.DataHolderRegion.m_theme[0].m_region[0].m_platforms.ConvertAll(c => Objects.DataHolderPlatform.m_platforms[c.m_index].m_prefabPlatform.name);
		foreach (Platform platform in level.Platforms)
		{
			Assert.Contains(table, n => platform.name.StartsWith(n));
			Assert.InRange(platform.Moveable.CoordX, -level.MaxPlatformPositionX, level.MaxPlatformPositionX);
		}

		// With 59 frames gone since the state change there is still no Jump sound; by 63 the jump
		// clip and sound have started.
		TestGame.Run("frames 58");
		Assert.DoesNotContain(AudioController.History, a => a.audioID == "Jump");
		TestGame.Run("frames 4");
		Assert.True(Objects.Player.AnimComponent.IsPlaying("Jump_A") || Objects.Player.AnimComponent.IsPlaying("Jump_B"));
		Assert.Contains(AudioController.History, a => a.audioID == "Jump");
		Assert.Empty(Object.FindObjectsOfType<PointOfInterest>());

		// No point of interest exists up to height 200; one more frame spawns one at (-2, 9), and
		// 30 frames later its X lies between -1.9 and -1.6.
		while (level.HeightGainedInt <= 200)
		{
			Climb(1);
		}
		Assert.Empty(Object.FindObjectsOfType<PointOfInterest>());
		Climb(1);
		PointOfInterest poi = Object.FindObjectOfType<PointOfInterest>();
		Assert.Equal(new Vector2(-2f, 9f), new Vector2(poi.Moveable.CoordX, poi.Moveable.CoordY));
		Climb(30);
		Assert.InRange(poi.Moveable.CoordX, -1.9f, -1.6f);
		Assert.Empty(Object.FindObjectsOfType<Ground>());
		// The bound is inside the view of the game camera.
		Assert.InRange(Camera.main.WorldToViewportPoint(new Vector3(level.MaxPlatformPositionX, 3f, 0f)).x, 0.5f, 1f);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void ClimbingLandsOnPlatformsBreaksBreakablesScrollsChangesRegionAndReusesPooledObjects()
	{
		// Entry 1 shares entry 0's prefab and is set to height 500.
		Play(13);
		List<DataHolder_POI.PointOfInterestInfo> pois = Objects.DataHolderPOI.m_pointOfInterest;
		pois[1].m_prefab = pois[0].m_prefab;
		pois[1].m_height = 500;
		// More breakable platforms in the first region.
		Objects.DataHolderRegion.m_theme[0].m_region[0].m_platforms[1].m_index = 3;
		LevelManager level = Objects.LevelManager;
		List<Platform> platforms = new List<Platform>(level.Platforms);
		List<Wall> walls = new List<Wall>(Object.FindObjectsOfType<Wall>());
		HashSet<PointOfInterest> seen = new HashSet<PointOfInterest>();
		// Climbs in 30-frame steps to height 700, stopping early on death so the Alive assert can
		// report it.
		while (level.HeightGainedInt < 700 && Objects.Player.Alive)
		{
			Climb(30);
			seen.UnionWith(Object.FindObjectsOfType<PointOfInterest>());
		}
		Assert.True(Objects.Player.Alive);

		Assert.Contains(AudioController.History, a => a.audioID == "Platform Land");
		Assert.Contains(s_goneAbove, c => c.m_type == Platform.EPlatformType.BREAKABLE);
		Assert.DoesNotContain(s_goneAbove, c => c.m_type == Platform.EPlatformType.UNBREAKABLE);
		Assert.Equal(1, level.RegionIndex);
		Assert.Contains(AudioController.History, a => a.audioID == "Ambience Region 2");
		// 70 units up, any first object still in use went back to its pool and came out again.
		Assert.Contains(level.Platforms, platforms.Contains);
		Assert.Contains(Object.FindObjectsOfType<Wall>(), walls.Contains);
		Assert.True(pois[1].m_spawned);
		// Entry 1 spawned, yet only one PointOfInterest instance was ever seen.
		Assert.Single(seen);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void TiltMovesThePlayerSidewaysWrapsItAtTheEdgeAndTurnsItThatWay()
	{
		Play(2);
		// The first jump comes at frame 62. One frame at tilt 0.5 moves the player to x 0.1,
		// facing 1.
		TestGame.Run("frames 62", "tilt 0.5", "frames 1");
		Actor_Player player = Objects.Player;
		Assert.Equal(0.1f, player.transform.position.x, 3);
		Assert.Equal(1f, player.Facing);
		float x = 0f;
		// Steps while x keeps growing; the first drop is the wrap at the edge. The new x must be
		// -0.89 times (last x + 0.1): from 2.0 that gives -1.869.
		for (int f = 0; f < 60 && player.transform.position.x >= x; f++)
		{
			x = player.transform.position.x;
			TestGame.Run("frames 1");
		}
		Assert.Equal(-0.89f * (x + 0.1f), player.transform.position.x, 3);
		TestGame.Run("frames 30");
		// Facing right settles the model's yaw near 330 degrees; after tilting left for 60 frames
		// it settles near 120.
		Assert.InRange(player.m_animalObject.offsetBase.localEulerAngles.y, 327f, 333f);
		TestGame.Run("tilt -0.5", "frames 60");
		Assert.Equal(-1f, player.Facing);
		Assert.InRange(player.m_animalObject.offsetBase.localEulerAngles.y, 116f, 124f);
	}

	[Fact]
	public void MissingThePlatformsEndsTheRunAsAFallAndAsksForTheReviveOnceTheBodyIsOffScreen()
	{
		Play(2);
		Actor_Player player = Objects.Player;
		// Climbing without steering misses the platforms until the player dies.
		while (player.Alive)
		{
			Climb(1, false);
		}
		// The fall clip plays, the gameplay music stops, and REVIVE is reached only after the body
		// has left the view. One frame later the revive panel shows.
		Assert.True(player.AnimComponent.IsPlaying("Death_Fall"));
		Assert.False(AudioController.IsPlaying("Music Gameplay"));
		Assert.Equal(Actor_Player.EScreenProgress.REVIVE, player.ScreenProgress);
		Assert.False(player.GetComponentInChildren<Renderer>().isVisible);
		Assert.Contains("m_revivePanel", TestGame.Run("frames 1", "show"));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	/// <summary>
	/// A run that falls, then takes the revive, whose jump (region data) rises fast up to InHeight,
	/// past platforms set far apart.
	/// </summary>
	private static void ReviveJump(int InHeight)
	{
		Play(2);
		// Speed 2000 makes the revive jump rise fast, and 30-unit spacing keeps platforms far
		// apart so the climb is a straight rise.
		Objects.DataHolderRegion.m_reviveJumpHeight = InHeight;
		Objects.DataHolderRegion.m_reviveJumpSpeed = 2000f;
		foreach (DataHolder_Region.Region region in Objects.DataHolderRegion.m_theme[0].m_region)
		{
			region.m_platformSpacingMin = region.m_platformSpacingMax = 30f;
		}
		while (Objects.Player.ScreenProgress != Actor_Player.EScreenProgress.REVIVE)
		{
			Climb(1, false);
		}
		TestGame.Run("frames 1", "press UI_Hud.BtnClicked_Revive");
	}

	[Fact]
	public void HeightToastsComeAt25000AndEvery5000AfterAndTheJoeyToastPastItsHeight()
	{
		// Tracked up to 34000, the only toasts are the ones for 25,000, 30,000 and the joey, so
		// the total is 3.
		ReviveJump(40000);
		LevelManager level = Objects.LevelManager;
		while (level.HeightGainedInt < 34000)
		{
			// The level manager acts before the player moves, on the height of the frame before.
			int height = level.HeightGainedInt;
			Climb(1, false);
			Assert.Equal(height >= 25000, s_toasts.Contains("Reached height of 25,000"));
			Assert.Equal(height >= 30000, s_toasts.Contains("Reached height of 30,000"));
			Assert.Equal(height > Core.StatManager.JoeyHeightRequired, s_toasts.Contains("joeyunlockedtoast"));
		}
		Assert.Equal(3, s_toasts.Count);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void HeightAchievementsGoToTheAchievementServiceAsTheirHeightsArePassed()
	{
		// Achievement i must unlock exactly when height reaches 20100 + i × 10000: 20100 for the
		// first, 70100 for the sixth. Climbing to 70200 passes all six.
		AGSAchievementsClient.ClearProgress();
		ReviveJump(71000);
		string[] ids = { "AJ_Moonlight", "AJ_RedPlanet", "AJ_GasGiant", "AJ_CrownJewel", "AJ_IceGiant", "AJ_BlueTwin" };
		LevelManager level = Objects.LevelManager;
		while (level.HeightGainedInt < 70200)
		{
			Climb(1, false);
			for (int i = 0; i < ids.Length; i++)
			{
				Assert.Equal(level.HeightGainedInt >= 20100 + i * 10000, AGSAchievementsClient.IsUnlocked(ids[i]));
			}
		}
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void AWallUsedAgainKeepsOneDecoration()
	{
		ReviveJump(20000);
		while (Objects.LevelManager.HeightGainedInt < 15000)
		{
			Climb(1, false);
		}
		foreach (Wall wall in Object.FindObjectsOfType<Wall>())
		{
			// After walls have been reused up to height 15000, each one's first "decor_node" holds
			// at most one child.
			Assert.InRange(wall.transform.FindChildrenByName("decor_node")[0].childCount, 0, 1);
		}
	}
}
