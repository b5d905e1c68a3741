/*
 * Tests of the main menu. Each test starts a fresh game through TestGame and drives it with text
 * commands such as "press", "type", "touch", "seconds" and "quit". It then reads state back
 * through Core.GameManager.ObjectManager and Core.StatManager. Several tests change saved state,
 * run "quit", then call TestGame.Restart to check what comes back, so that save, quit, restart
 * order matters. PlayingTouch lets the touch tests check that some touch clip started without
 * naming which one.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Read on each access rather than cached, so it follows whatever Core.GameManager holds at the
	/// time, including after TestGame.Restart.
	/// </summary>
	private static ObjectManager Objects
	{
		get { return Core.GameManager.ObjectManager; }
	}

	/// <summary>
	/// Tests index this list by position: at first boot entry 1 is unlocked and entry 2 is not.
	/// </summary>
	private static List<DataHolder_Shop.ShopData> Shop
	{
		get { return Objects.DataHolderShop.m_shopData; }
	}

	/// <summary>
	/// Returns the first clip listed in m_shopTouches that the player's animation component is
	/// playing, or null when none is.
	/// </summary>
	private static string PlayingTouch()
	{
		foreach (string clip in Objects.DataHolderAnimation.m_shopTouches)
		{
			if (Objects.Player.AnimComponent.IsPlaying(clip))
			{
				return clip;
			}
		}
		return null;
	}

	[Fact]
	public void TheGameBootsIntoTheMenu()
	{
		TestGame.Start();
		// Two seconds let the boot settle before "show" returns the UI text dump that the Contains
		// checks below search.
		string shown = TestGame.Run("seconds 2", "show");

		Assert.Equal(StatManager.ELocalStateManager.MENU, Core.StatManager.LocalStateManager);
		Assert.Equal(0, EngineLoop.ExceptionCount);
		Assert.Equal("Kangaroo", Objects.Player.m_animalObject.speciesDef.defID);
		Assert.True(Core.StatManager.ExternalGetShopDataIsUnlocked(Shop[1]));
		Assert.False(Core.StatManager.ExternalGetShopDataIsUnlocked(Shop[2]));

		UI_Menu menu = Objects.Menu;
		// Within each of the eight grids a tile's price may not drop below the one before it, so
		// tiles run in ascending price. Starting lastPrice at -1 lets a first price of 0 pass.
		// GetComponentsInChildren with true also counts inactive tiles, and the total across grids
		// must match the shop entry count.
		UIGrid[] grids = { menu.m_gridClothingHead, menu.m_gridClothingBody, menu.m_gridClothingFeet, menu.m_gridEyes, menu.m_gridPattern, menu.m_gridPowerupBoost, menu.m_gridPowerupMagnet, menu.m_gridPowerupShield };
		int tiles = 0;
		foreach (UIGrid grid in grids)
		{
			int lastPrice = -1;
			foreach (UI_ShopPurchaseable tile in grid.GetComponentsInChildren<UI_ShopPurchaseable>(true))
			{
				Assert.True((int)tile.ShopData.m_price >= lastPrice);
				lastPrice = (int)tile.ShopData.m_price;
				tiles++;
			}
		}
		Assert.Equal(Shop.Count, tiles);
		// The head grid's first child is checked by its name, "-1_none".
		Assert.Equal("-1_none", menu.m_gridClothingHead.transform.GetChild(0).name);

		Assert.Equal(UI_Menu.EModeType.JUMP, menu.ModeIdx);
		Assert.Contains("TopBar/m_labelGems: 0\n", shown);
		Assert.True(AudioController.IsPlaying("Music Menu"));

		// The camera rig must sit within 0.05 units of the intro locator, whose grandparent
		// carries a Wall, and face the player. A dot product above 0.9 means the player lies
		// within about 26 degrees of the rig's forward axis.
		Transform locator = Objects.Cameras.m_introCameraTransform;
		Assert.Equal("Camera_Locator", locator.name);
		Assert.NotNull(locator.parent.parent.GetComponent<Wall>());
		Transform rig = Objects.Cameras.transform;
		Assert.True(Vector3.Distance(locator.position, rig.position) < 0.05f);
		Assert.True(Vector3.Dot(rig.forward, (Objects.Player.transform.position - rig.position).normalized) > 0.9f);
	}

	[Fact]
	public void ARestartRestoresTheSavedLookLoadoutAndMode()
	{
		TestGame.Start();
		StatManager stats = Core.StatManager;
		stats.ExternalSaveAccessoryAttached("acc_crown", AnimalAccessoryAttachPoint.Head);
		// Colour index 3 on the accessory is expected back as m_accessoryColors1[3], and index 4
		// on the body as m_avatarColors1[4].
		stats.SaveColor(3, Shop[1], StatManager.EColors.ACCESSORY_MAIN);
		stats.SaveColor(4, null, StatManager.EColors.MAIN);
		stats.ExternalSaveEyeID(1);
		stats.SavePatternID(2);
		stats.SaveModeIndex((int)UI_Menu.EModeType.SPEED);
		stats.ExternalAddGems(40);
		// Find takes the first shop entry whose powerup type is JETPACK; buying, equipping and
		// giving it uses should leave the restarted player with a Jetpack.
		DataHolder_Shop.ShopData jetpack = Shop.Find(s => s.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK);
		stats.SetShopDataIsPurchased(jetpack, true);
		stats.ExternalSaveShopDataIsEquipped(jetpack, true);
		stats.SetPowerupUses(jetpack);
		// "quit" comes before Restart so the values set above are the ones read back.
		TestGame.Run("quit");

		TestGame.Restart();
		string shown = TestGame.Run("seconds 1", "show");

		Assert.Equal(0, EngineLoop.ExceptionCount);
		AnimalObject avatar = Objects.Player.m_animalObject;
		AnimalAttachedAccessory head = avatar.GetAttachedAccessoryOnAttachPoint(AnimalAccessoryAttachPoint.Head);
		Assert.Equal("acc_crown", head.accDef.defName);
		Assert.Equal(Objects.DataHolderColor.m_accessoryColors1[3], head.GetColor(0));
		Assert.Equal(Objects.DataHolderColor.m_avatarColors1[4], avatar.GetBodyColor(0));
		Assert.Equal(1, avatar.eyeIndex);
		Assert.Equal(2, avatar.patternIndex);
		Assert.NotNull(Objects.Player.Jetpack);
		Assert.Equal(UI_Menu.EModeType.SPEED, Objects.Menu.ModeIdx);
		Assert.Contains("TopBar/m_labelGems: 40\n", shown);
	}

	[Fact]
	public void ModeButtonsCycleAndWrapShowTheModeLoadItsLeaderboardAndAreSaved()
	{
		TestGame.Start();
		UI_Menu menu = Objects.Menu;
		// The casts in the loop fix the mode order: JUMP is 0 (the boot mode), then SURVIVOR,
		// GEMS, SPEED, EXTREME. At i = 0 the first press gives mode 1 with the survivor icon. At i
		// = 4, (4 + 1) % 5 = 0 brings back JUMP, showing the wrap from last to first.
		string[] sprites = { "icn_mode_survivor", "icn_mode_gems", "icn_mode_speed", "icn_mode_extreme", "icn_mode_jump" };
		for (int i = 0; i < sprites.Length; i++)
		{
			TestGame.Run("press UI_Menu.BtnClicked_ModeNext");
			Assert.Equal((UI_Menu.EModeType)((i + 1) % 5), menu.ModeIdx);
			Assert.Equal(sprites[i], menu.m_modeSelect.m_modeSprite2.spriteName);
			Assert.Equal(sprites[i], menu.m_modeSelect.m_modeSprite.spriteName);
			if (menu.ModeIdx == UI_Menu.EModeType.GEMS)
			{
				// Selecting the gems mode sets the player's time remaining to 120.
				Assert.Equal(120f, (float)Objects.Player.TimeRemaining);
			}
			if (menu.ModeIdx == UI_Menu.EModeType.SPEED)
			{
				// The speed board ranks the shortest time first.
				Assert.Equal("Joey Jennifer", Core.StatManager.LocalLeaderboardPlayers[0].m_name);
			}
		}
		// Back in JUMP after five presses, the jump board's top name is checked.
		Assert.Equal("King of Kangaroos", Core.StatManager.LocalLeaderboardPlayers[0].m_name);

		// Prev from JUMP wraps to EXTREME, and the mode label shows its localisation key.
		string shown = TestGame.Run("press UI_Menu.BtnClicked_ModePrev", "show");
		Assert.Equal(UI_Menu.EModeType.EXTREME, menu.ModeIdx);
		Assert.Contains("m_modeNameLoc: mode_extreme\n", shown);

		TestGame.Run("quit");
		// No explicit save call is made, so the mode must have been saved by the button presses
		// themselves.
		TestGame.Restart();
		Assert.Equal(UI_Menu.EModeType.EXTREME, Objects.Menu.ModeIdx);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void ATypedPlayerNameIsSavedAndBackAfterARestart()
	{
		TestGame.Start();
		TestGame.Run("type UI_Menu.m_inputName Hopper");
		// The name is checked before any quit, so typing alone stores it.
		Assert.Equal("Hopper", Core.StatManager.GetName());

		TestGame.Run("quit");
		TestGame.Restart();
		Assert.Equal("Hopper", Core.StatManager.GetName());
		Assert.Contains("m_inputName/Label: Hopper\n", TestGame.Run("show"));
	}

	[Fact]
	public void DraggingTheTouchedAvatarTurnsItAndATapPlaysATouchAnimation()
	{
		TestGame.Start();
		TestGame.Run("seconds 1");
		float before = Objects.Player.transform.rotation.eulerAngles.y;

		// Touching the avatar and dragging right 120 pixels over two steps must set Rotate. After
		// release and 30 frames Rotate clears, and the yaw has dropped by more than 20 degrees.
		TestGame.Run("touch 100 100", "press Actor_Camera_Parent.TouchKangaroo", "drag 160 100", "drag 220 100");
		Assert.True(Objects.Player.Rotate);
		TestGame.Run("frames 30", "release", "frames 30");
		Assert.False(Objects.Player.Rotate);
		Assert.True(before - Objects.Player.transform.rotation.eulerAngles.y > 20f);

		Assert.Null(PlayingTouch());
		// Touch, press and release with no frames between count as a tap, which must start a touch
		// clip.
		TestGame.Run("touch 100 100", "press Actor_Camera_Parent.TouchKangaroo", "release");
		Assert.NotNull(PlayingTouch());
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void HoldingTheAvatarStillLongerThanATapPlaysNoTouchAnimation()
	{
		TestGame.Start();
		TestGame.Run("seconds 3");
		float before = Objects.Player.transform.rotation.eulerAngles.y;
		// Holding 30 frames without dragging is no tap: no touch clip, no rotation and less than 1
		// degree of yaw change.
		TestGame.Run("touch 100 100", "press Actor_Camera_Parent.TouchKangaroo", "frames 30", "release");

		Assert.Null(PlayingTouch());
		Assert.False(Objects.Player.Rotate);
		Assert.True(Mathf.Abs(before - Objects.Player.transform.rotation.eulerAngles.y) < 1f);
	}

	[Fact]
	public void EscapeSavesAndQuitsTheGame()
	{
		TestGame.Start();
		// Prev sets EXTREME so the restart below can show that escape saved before ending.
		TestGame.Run("press UI_Menu.BtnClicked_ModePrev");
		Assert.False(HostCommands.Ended);

		TestGame.Run("escape");
		Assert.True(HostCommands.Ended);

		TestGame.Restart();
		Assert.Equal(UI_Menu.EModeType.EXTREME, Objects.Menu.ModeIdx);
	}

	[Fact]
	public void PausingTheAppFreezesTheAvatarAndResumingInTheMenuUnpauses()
	{
		TestGame.Start();
		TestGame.Run("pause");
		Assert.True(Core.GameManager.GetPaused());
		// While paused, every animation state's speed must be 0. playing ends as the last state
		// found playing, and its time must not move over 10 frames.
		AnimationState playing = null;
		foreach (AnimationState state in Objects.Player.AnimComponent)
		{
			Assert.Equal(0f, state.speed);
			if (Objects.Player.AnimComponent.IsPlaying(state.name))
			{
				playing = state;
			}
		}
		float time = playing.time;
		TestGame.Run("frames 10");
		Assert.Equal(time, playing.time);

		TestGame.Run("resume");
		Assert.False(Core.GameManager.GetPaused());
		// Resume must put every state's speed back to 1.
		foreach (AnimationState state in Objects.Player.AnimComponent)
		{
			Assert.Equal(1f, state.speed);
		}
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void ResumingWithTheOptionsOpenStaysPausedUntilTheyClose()
	{
		TestGame.Start();
		// With the options open, a pause then resume leaves the game paused; closing the options
		// and waiting 30 frames unpauses it.
		TestGame.Run("press UI_TopBar.BtnClicked_Options", "frames 5", "pause", "resume");
		Assert.True(Core.GameManager.GetPaused());

		TestGame.Run("press UI_Options.BtnClicked_OptionsBack", "frames 30");
		Assert.False(Core.GameManager.GetPaused());
	}

	[Fact]
	public void ASavedModeOutsideTheListWrapsIntoIt()
	{
		TestGame.Start();
		// A saved index of 7, past the last mode, comes back as JUMP (0); -1 comes back as EXTREME
		// (4).
		Core.StatManager.SaveModeIndex(7);
		TestGame.Run("quit");
		TestGame.Restart();
		Assert.Equal(UI_Menu.EModeType.JUMP, Objects.Menu.ModeIdx);

		Core.StatManager.SaveModeIndex(-1);
		TestGame.Run("quit");
		TestGame.Restart();
		Assert.Equal(UI_Menu.EModeType.EXTREME, Objects.Menu.ModeIdx);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}
}
