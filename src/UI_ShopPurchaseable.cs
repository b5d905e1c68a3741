using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shop tile, made by UI_Menu from m_prefabPurchaseable for a ShopData. It shows the item's
/// icon, price, lock (with the unlock height) and purchased/equipped state, previews the item on a
/// click and buys it with saved gems. Tiles register with the menu when enabled.
/// </summary>
public class UI_ShopPurchaseable : UI
{
	#region Inspector
	public UISprite m_icon;
	public UILabel m_labelPrice;
	/// <summary>
	/// Price group, shown while the item can still be bought.
	/// </summary>
	public GameObject m_price;
	/// <summary>
	/// Lock group, shown while the item is locked; m_labelUnlockHeight holds the height to reach.
	/// </summary>
	public GameObject m_locked;
	public UILabel m_labelUnlockHeight;
	public GameObject m_purchased;
	public GameObject m_equipped;
	/// <summary>
	/// Highlight of the tile the menu previews.
	/// </summary>
	public GameObject m_selected;
	/// <summary>
	/// Uses left of a power-up.
	/// </summary>
	public UILabel m_labelUses;
	#endregion

	#region Variables
	private DataHolder_Shop.ShopData m_shopData;
	#endregion

	#region Properties
	public DataHolder_Shop.ShopData ShopData
	{
		get { return m_shopData; }
		set
		{
			m_shopData = value;
			Reset();
		}
	}

	/// <summary>
	/// Owned: bought, or free. A power-up counts as owned while it has uses left.
	/// </summary>
	public bool Purchased
	{
		get { return m_shopData != null && Core.StatManager.ExternalGetShopDataIsPurchased(m_shopData); }
	}

	public bool Equipped
	{
		get { return m_shopData != null && Core.StatManager.ExternalGetShopDataIsEquipped(m_shopData); }
	}

	public bool Unlocked
	{
		get { return m_shopData != null && Core.StatManager.ExternalGetShopDataIsUnlocked(m_shopData); }
	}
	#endregion

	#region Unity (Heartbeat, etc...)
	public override void Initialize()
	{
		base.Initialize();

		Reset();
	}

	/// <summary>
	/// Registers with the menu on every enable; the menu ignores duplicates.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();

		UI_Menu menu = GetMenu();
		if (menu != null && m_shopData != null)
		{
			menu.AddPurchaseable(this);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		UI_Menu menu = GetMenu();
		if (menu != null)
		{
			menu.RemovePurchaseable(this);
		}
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		// The preview changes after the menu resets the tiles, so the highlight follows it here.
		UI_Menu menu = GetMenu();
		SharedData.SetActiveUI(m_selected, menu != null && m_shopData != null && menu.ItemPreviewed == this);
	}
	#endregion

	#region Public Functions
	/// <summary>
	/// Refreshes the tile from the saved state of its item.
	/// </summary>
	public void Reset()
	{
		if (m_shopData == null)
		{
			return;
		}

		// A tile gets its data after its first enable (and may sit in an inactive grid), so it
		// registers here as well; the menu looks up worn items among all tiles.
		UI_Menu menu = GetMenu();
		if (menu != null)
		{
			menu.AddPurchaseable(this);
		}

		bool unlocked = Unlocked;
		bool purchased = Purchased;
		bool equipped = Equipped;
		bool isPowerup = m_shopData.m_type == DataHolder_Shop.EType.POWERUP;

		if (m_icon != null)
		{
			if (m_icon.spriteName != m_shopData.m_spriteName)
			{
				m_icon.spriteName = m_shopData.m_spriteName;
				m_icon.MakePixelPerfect();
			}

			// Power-up icons take their boost colour, as in the results' unlock view.
			Color color = Color.white;
			List<Color> boostColors = Core.GameManager.ObjectManager.DataHolderColor.m_boostColors;
			if (isPowerup && m_shopData.m_index >= 0 && m_shopData.m_index < boostColors.Count)
			{
				color = boostColors[m_shopData.m_index];
			}
			m_icon.color = color;
		}

		if (m_labelPrice != null)
		{
			m_labelPrice.text = SharedData.FormatNumber(m_shopData.m_price);
		}

		if (m_labelUnlockHeight != null)
		{
			m_labelUnlockHeight.text = SharedData.FormatNumber(m_shopData.m_heightToUnlock);
		}

		if (m_labelUses != null)
		{
			m_labelUses.text = isPowerup ? SharedData.FormatNumber((int)Core.StatManager.GetPowerupUses(m_shopData)) : string.Empty;
		}

		// Power-ups are bought again for more uses, so their price stays on show.
		SharedData.SetActiveUI(m_locked, !unlocked);
		SharedData.SetActiveUI(m_price, unlocked && (!purchased || isPowerup));
		SharedData.SetActiveUI(m_purchased, unlocked && purchased && !isPowerup);
		SharedData.SetActiveUI(m_equipped, equipped && purchased);
	}
	#endregion

	#region Buttons
	/// <summary>
	/// NGUI click on the tile.
	/// </summary>
	void OnClick()
	{
		BtnClicked_Select();
	}

	/// <summary>
	/// Previews the item on the avatar. An owned eye or pattern is applied and saved at once.
	/// </summary>
	public void BtnClicked_Select()
	{
		UI_Menu menu = GetMenu();
		if (menu == null || m_shopData == null)
		{
			return;
		}

		menu.SetSelectedItem(this);

		if (Unlocked && Purchased)
		{
			ApplyEyeOrPattern(menu);
		}

		menu.UpdatePurchaseables();
	}

	/// <summary>
	/// Buys the item with saved gems: a locked item cannot be bought, too few gems shows the top
	/// bar's popup and changes nothing. A bought item is equipped; a power-up gains one use each
	/// time it is bought.
	/// </summary>
	public void BtnClicked_Purchase()
	{
		UI_Menu menu = GetMenu();
		if (menu == null || m_shopData == null)
		{
			return;
		}

		if (!Unlocked)
		{
			return;
		}

		bool isPowerup = m_shopData.m_type == DataHolder_Shop.EType.POWERUP;
		if (Purchased && !isPowerup)
		{
			// Already owned: selecting it equips it.
			BtnClicked_Select();
			return;
		}

		int gems = (int)Core.StatManager.GetGems();
		if (gems < m_shopData.m_price)
		{
			Core.GameManager.ObjectManager.TopBar.PopupGemsNotEnough(true);
			return;
		}

		// The preview goes on first, while still unbought, so the equip below replaces it.
		if (menu.ItemPreviewed != this)
		{
			menu.SetSelectedItem(this);
		}

		Core.StatManager.ExternalAddGems(-m_shopData.m_price);
		Core.StatManager.SetShopDataIsPurchased(m_shopData, true);
		if (isPowerup)
		{
			Core.StatManager.SetPowerupUses(m_shopData);
		}

		menu.ExternalEquipItem(true);
		ApplyEyeOrPattern(menu);
		menu.UpdatePurchaseables();
	}
	#endregion

	#region Private Functions
	private void ApplyEyeOrPattern(UI_Menu InMenu)
	{
		if (m_shopData.m_type == DataHolder_Shop.EType.EYE)
		{
			InMenu.SetEye(m_shopData.m_index);
		}
		else if (m_shopData.m_type == DataHolder_Shop.EType.PATTERN)
		{
			InMenu.SetPattern(m_shopData.m_index);
		}
	}

	private UI_Menu GetMenu()
	{
		if (Core.GameManager == null || Core.GameManager.ObjectManager == null)
		{
			return null;
		}
		return Core.GameManager.ObjectManager.Menu;
	}
	#endregion
}
