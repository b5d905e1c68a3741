using UnityEngine;

/// <summary>
/// Shop navigation button. An NGUI button message carries no value, so each button names in the
/// inspector which of the menu's Desired* selections it sets, and to what; the menu applies the
/// change on its next Heartbeat.
/// </summary>
public class UI_ShopCategoryButton : MonoBehaviour
{
	#region Inspector
	public bool m_setCategory;
	public DataHolder_Shop.EShopCategory m_category;

	public bool m_setCustomize;
	public DataHolder_Shop.EShopCustomize m_customize;

	public bool m_setPowerup;
	public DataHolder_Shop.EPowerupType m_powerup;

	public bool m_setClothingLocation;
	public AnimalAccessoryAttachPoint m_clothingLocation = AnimalAccessoryAttachPoint.All;
	#endregion

	#region Buttons
	void OnClick()
	{
		BtnClicked_Category();
	}

	public void BtnClicked_Category()
	{
		UI_Menu menu = Core.GameManager.ObjectManager.Menu;
		if (m_setCategory)
		{
			menu.DesiredCategory = m_category;
		}
		if (m_setCustomize)
		{
			menu.DesiredCustomize = m_customize;
		}
		if (m_setPowerup)
		{
			menu.DesiredPowerup = m_powerup;
		}
		if (m_setClothingLocation)
		{
			menu.DesiredClothingLocation = m_clothingLocation;
		}
	}
	#endregion
}
