/*
 * Exercises the menu shop and avatar editor end to end. Each test starts a fresh game in an empty
 * save folder and drives it through Press, which turns button names into host press commands. It
 * then reads the outcome back from the player's avatar, the StatManager and the colour and shop
 * data holders. QuitAndRestart keeps the save folder, so checks made after it test what was
 * written to the save rather than what is only held in memory. Most tests end by checking that the
 * engine loop caught no exceptions along the way.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 7: the shop and the avatar, through the menu's category buttons, tiles and swatches.
/// </summary>
public class ShopTests
{
	/// <summary>
	/// These "Target.Method" names reach Press unchanged, since none starts with "Btn_"; AddGems
	/// takes a fresh save from 0 to 1000 gems, as the later asserts show.
	/// </summary>
	private const string Back = "UI_Menu.BtnClicked_Back";
	private const string AddGems = "UI_Menu.Debug_AddGems";
	private const string Play = "UI_Menu.BtnClicked_Play";
	private const string TutorialClose = "UI_TopBar.BtnClicked_TutorialClose";

	/// <summary>
	/// Each getter looks its object up through Core on every access, so after QuitAndRestart it
	/// reaches the restarted game's objects instead of destroyed ones.
	/// </summary>
	private static UI_Menu Menu { get { return Core.GameManager.ObjectManager.Menu; } }
	private static Actor_Player Player { get { return Core.GameManager.ObjectManager.Player; } }
	private static AnimalObject Avatar { get { return Player.m_animalObject; } }
	private static DataHolder_Color Colors { get { return Core.GameManager.ObjectManager.DataHolderColor; } }
	/// <summary>
	/// Cast to int so the count compares directly with integer literals such as 750.
	/// </summary>
	private static int Gems { get { return (int)Core.StatManager.GetGems(); } }

	/// <summary>
	/// Presses each "Target.Method" (a bare "Btn_*" is a category button), two frames each: the
	/// menu applies a choice on its next beat.
	/// </summary>
	private static void Press(params string[] InButtons)
	{
		foreach (string button in InButtons)
		{
			// A name starting with "Btn_" gets ".BtnClicked_Category" appended, so "Btn_Head" is
			// sent as "press Btn_Head.BtnClicked_Category", while "UI_Menu.BtnClicked_Back" is
			// sent as written.
			TestGame.Run("press " + button + (button.StartsWith("Btn_") ? ".BtnClicked_Category" : ""), "frames 2");
		}
	}

	private static void QuitAndRestart()
	{
		// Quitting before the restart lets the game save as it exits, as a real close would;
		// Restart then rebuilds everything over the same folder.
		TestGame.Run("quit");
		TestGame.Restart();
	}

	private static DataHolder_Shop.ShopData Item(string InLocName)
	{
		// Owned, Worn, Uses and the colour lookups all take the shop entry found here by its
		// m_locName.
		return Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Find(x => x.m_locName == InLocName);
	}

	private static bool Owned(string InLocName) { return Core.StatManager.ExternalGetShopDataIsPurchased(Item(InLocName)); }
	private static bool Worn(string InLocName) { return Core.StatManager.ExternalGetShopDataIsEquipped(Item(InLocName)); }
	private static int Uses(string InLocName) { return (int)Core.StatManager.GetPowerupUses(Item(InLocName)); }

	private static string On(AnimalAccessoryAttachPoint InPoint)
	{
		AnimalAttachedAccessory accessory = Avatar.GetAttachedAccessoryOnAttachPoint(InPoint);
		// An empty attach point reads as "-", so a removed accessory can be asserted as a plain
		// string.
		return accessory == null ? "-" : accessory.accDef.defName;
	}

	[Fact]
	public void CategoriesOpenAndTheItemPanelDescribesTheItem()
	{
		TestGame.Start();
		// Eyes sits under Avatar, so one Back lands on the avatar selection; Head and Shield sit
		// two levels deep, hence the double Back before switching category.
		Press("Btn_Avatar", "Btn_Eyes");
		Assert.NotNull(GameObject.Find("m_selectionEyes"));
		Press(Back);
		Assert.NotNull(GameObject.Find("m_selectionAvatar"));
		Press(Back, "Btn_Clothing", "Btn_Head", "500.BtnClicked_Select");
		string shown = TestGame.Run("show");
		Assert.Contains("m_itemName: item_helmet", shown);
		// The helmet's tile shows a locked message in place of its description, while the big
		// shield below shows its description key.
		Assert.Contains("m_itemDescription: Locked: reach 1,000", shown);
		Press(Back, Back, "Btn_Powerups", "Btn_Shield", "300.BtnClicked_Select");
		shown = TestGame.Run("show");
		Assert.Contains("m_itemName: item_shield_big", shown);
		Assert.Contains("m_itemDescription: item_shield_big_desc", shown);
		Press(Back, Back);
		Assert.NotNull(GameObject.Find("m_selectionMain"));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void ATileClickPreviewsItsItemWithoutBuyingItAndBackPutsTheWornOneBack()
	{
		TestGame.Start();
		// Two tiles are selected in a row, and the Back attach point ends up holding the second
		// one's accessory.
		Press("Btn_Clothing", "Btn_Body", "0.BtnClicked_Select", "300.BtnClicked_Select");
		Assert.Equal("acc_wings", On(AnimalAccessoryAttachPoint.Back));
		Press(Back, Back, "Btn_Powerups", "Btn_Magnet", "100.BtnClicked_Select");
		Assert.Equal("Hands", Player.Magnet.transform.parent.name);
		// Selecting is only a preview: no gems were added, and neither previewed item is owned or
		// worn.
		Assert.False(Owned("item_wings") || Worn("item_wings") || Owned("item_magnet"));
		Press(Back);
		Assert.True(Player.Magnet == null);
		// One Back removes the magnet preview and puts the cape back on the Back attach point.
		Assert.Equal("acc_cape", On(AnimalAccessoryAttachPoint.Back));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void BuyingTakesTheGemsOwnsAndEquipsTheItemAcrossARestart()
	{
		TestGame.Start();
		Press(AddGems, "Btn_Clothing", "Btn_Head", "250.BtnClicked_Purchase");
		// 1000 gems from AddGems, less the crown, leaves 750.
		Assert.Equal(750, Gems);
		Press(Back, Back, "Btn_Powerups", "Btn_Boost", "100.BtnClicked_Purchase", "100.BtnClicked_Purchase", Back);
		// The Boost tile bought twice takes 100 gems each time, from 750 to 550, and gives the
		// jetpack two uses instead of refusing the second buy.
		Assert.Equal(550, Gems);
		QuitAndRestart();
		Assert.Equal(550, Gems);
		// After the restart, the save still marks both items as owned and worn, and the crown and
		// jetpack are back on the player.
		Assert.True(Owned("item_crown") && Worn("item_crown") && Owned("item_jetpack") && Worn("item_jetpack"));
		Assert.Equal(2, Uses("item_jetpack"));
		Assert.Equal("acc_crown", On(AnimalAccessoryAttachPoint.Head));
		Assert.NotNull(Player.Jetpack);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void TooFewGemsShowTheGemsPopupAndALockedItemCannotBeBought()
	{
		TestGame.Start();
		Press("Btn_Clothing", "Btn_Head", "250.BtnClicked_Purchase");
		// A fresh save has no gems, so the purchase opens the gems popup and buys nothing.
		Assert.Contains("m_popupGemsNotEnough", TestGame.Run("show"));
		Assert.False(Owned("item_crown"));
		Press("m_popupGemsNotEnough/Btn_Close.OnClick", AddGems, "500.BtnClicked_Purchase");
		// Even with 1000 gems, the locked helmet tile buys nothing, so the gems stay at 1000.
		Assert.Equal(1000, Gems);
		Assert.False(Owned("item_helmet"));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void ATileEquipsAnOwnedItemAndNoneTakesItOff()
	{
		TestGame.Start();
		// With no gems added, tile 0 on Feet leaves sneakers worn across a restart; None then
		// takes them off, and that also survives a restart.
		Press("Btn_Clothing", "Btn_Feet", "0.BtnClicked_Select");
		QuitAndRestart();
		Assert.Equal("acc_sneakers", On(AnimalAccessoryAttachPoint.Feet));
		Press("Btn_Clothing", "Btn_Feet", "UI_None.BtnClicked_None", Back);
		Assert.Equal("-", On(AnimalAccessoryAttachPoint.Feet));
		QuitAndRestart();
		Assert.Equal("-", On(AnimalAccessoryAttachPoint.Feet));
		Assert.False(Worn("item_sneakers"));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void EyeAndPatternTilesSetAndSaveThem()
	{
		TestGame.Start();
		Press(AddGems, "Btn_Avatar", "Btn_Eyes", "1.BtnClicked_Purchase");
		Assert.Equal(1, Avatar.eyeIndex);
		// Tile 1 is bought, then tile 2 only selected: the pattern index stays 1, and only the two
		// purchases cost gems, from 1000 down to 750.
		Press(Back, "Btn_Pattern", "1.BtnClicked_Purchase", "2.BtnClicked_Select");
		Assert.Equal(1, Avatar.patternIndex);
		QuitAndRestart();
		Assert.Equal(1, Avatar.eyeIndex);
		Assert.Equal(1, Avatar.patternIndex);
		Assert.Equal(750, Gems);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void SwatchesSetAndSaveTheColours()
	{
		TestGame.Start();
		Press("Btn_Avatar", "Btn_Color");
		// A swipe of 400 to the left centres the swatch named "Color: 3" and starts its scale
		// tween; a second later, that swatch sits at x 0.
		TestGame.Run("frames 1", "swipe UI_ColorPicker -400 0");
		GameObject centred = Menu.m_uiAvatarCenterOnChildL.centeredObject;
		Assert.Equal("Color: 3", centred.name);
		Assert.True(centred.GetComponent<TweenScale>().enabled);
		TestGame.Run("seconds 1");
		Assert.Equal(0f, centred.transform.position.x, 1);
		// A preview of a swatch does not keep that swatch from being saved afterwards.
		Transform fifth = centred.transform.parent.GetChild(5);
		Menu.m_uiAvatarCenterOnChildL.CenterOn(fifth, false);
		Menu.m_uiAvatarCenterOnChildL.CenterOn(fifth, true);
		Assert.Equal(5, Core.StatManager.GetColor(null, StatManager.EColors.MAIN));
		// Centring back on "Color: 3" with true saves it in place of 5, which is why the restarted
		// avatar's first body colour is m_avatarColors1[3].
		Menu.m_uiAvatarCenterOnChildL.CenterOn(centred.transform, true);
		// Picker swatch 10 sets the second body colour, read after the restart as
		// m_avatarColors2[4]; on the Head tab, tile 0 and swatch 2 give the head accessory
		// m_accessoryColors1[2].
		Press("UI_ColorPicker#10.BtnClicked_Color", Back, "Btn_Clothing", "Btn_Head", "0.BtnClicked_Select", "UI_ColorPicker#2.BtnClicked_Color");
		QuitAndRestart();
		Assert.Equal(Colors.m_avatarColors1[3], Avatar.GetBodyColor(0));
		Assert.Equal(Colors.m_avatarColors2[4], Avatar.GetBodyColor(1));
		Assert.Equal(Colors.m_accessoryColors1[2], Menu.m_accessoryHead.GetColor(0));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void EachItemGetsItsOwnColourFromTheSharedStrip()
	{
		TestGame.Start();
		// Swatch 2 is picked while tile 0 is previewed, then the crown is bought; the strip
		// recentres on "Color: 0" for the crown, so the earlier pick did not carry over, and
		// picking 2 again stores 2 for the crown alone.
		Press(AddGems, "Btn_Clothing", "Btn_Head", "0.BtnClicked_Select", "UI_ColorPicker#2.BtnClicked_Color", "250.BtnClicked_Purchase");
		Assert.Equal("Color: 0", Menu.m_uiAccessoryHeadCenterOnChildL.centeredObject.name);
		Press("UI_ColorPicker#2.BtnClicked_Color");
		Assert.Equal(Colors.m_accessoryColors1[2], Menu.m_accessoryHead.GetColor(0));
		Assert.Equal(2, Core.StatManager.GetColor(Item("item_crown"), StatManager.EColors.ACCESSORY_MAIN));
	}

	[Fact]
	public void ABoughtPowerupIsUsedInTheNextRunAndIsGoneWhenItsUsesRunOut()
	{
		TestGame.Start();
		// One shield bought gives one use; Play and closing the tutorial then start the run.
		Press(AddGems, "Btn_Powerups", "Btn_Shield", "100.BtnClicked_Purchase", Back, Back, Play, TutorialClose);
		TestGame.Run("seconds 3");
		Assert.Equal(StatManager.ELocalStateManager.GAMEPLAY, Core.StatManager.LocalStateManager);
		// Three seconds into the run, the one use is spent and the shield is neither owned nor
		// worn.
		Assert.Equal(0, Uses("item_shield"));
		Assert.False(Owned("item_shield") || Worn("item_shield"));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void AWholeOutfitSubmitsItsAchievement()
	{
		TestGame.Start();
		// Progress is cleared first so that the 0 read below reflects only this test.
		AGSAchievementsClient.ClearProgress();
		Press("Btn_Clothing", "Btn_Head", "0.BtnClicked_Select", Back, "Btn_Body", "0.BtnClicked_Select", Back, "Btn_Feet", "0.BtnClicked_Select", Back, Back);
		Assert.Equal(0f, AGSAchievementsClient.GetProgress("AJ_GiddyUp"));
		// Wearing the tile 0 item on head, body and feet gives no progress in the menu; the
		// achievement reads 100 only once a run starts.
		Press(Play, TutorialClose);
		Assert.Equal(100f, AGSAchievementsClient.GetProgress("AJ_GiddyUp"));
	}

	[Fact]
	public void DebugButtonsAddGemsUnlockEverythingAndWipeTheSave()
	{
		TestGame.Start();
		Press(AddGems, "UI_Menu.Debug_UnlockAll");
		Assert.Equal(1000, Gems);
		Assert.True(Core.StatManager.ExternalGetShopDataIsUnlocked(Item("item_helmet")));
		// DeleteSave followed by a restart brings back a fresh save, with 0 gems and the helmet
		// locked again.
		Press("UI_Menu.Debug_DeleteSave");
		QuitAndRestart();
		Assert.Equal(0, Gems);
		Assert.False(Core.StatManager.ExternalGetShopDataIsUnlocked(Item("item_helmet")));
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}

	[Fact]
	public void NoneTakesOffAnEquippedPowerupForTheRun()
	{
		TestGame.Start();
		// The magnet is bought, then None on its tab unequips it: no magnet on the player, not
		// worn, and its one use is kept.
		Press(AddGems, "Btn_Powerups", "Btn_Magnet", "100.BtnClicked_Purchase", Back, "Btn_Magnet", "UI_None.BtnClicked_None", Back, Back);
		Assert.True(Player.Magnet == null);
		Assert.False(Worn("item_magnet"));
		Assert.Equal(1, Uses("item_magnet"));
	}
}
