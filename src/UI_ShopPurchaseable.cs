using UnityEngine;

/// <summary>
/// One shop tile, made by UI_Menu from m_prefabPurchaseable for a ShopData. It shows the item's
/// icon, price, lock and purchased/equipped state, previews the item on a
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
	/// Lock group, shown while the item is locked.
	/// </summary>
	public GameObject m_locked;
	public GameObject m_purchased;
	public GameObject m_equipped;
	/// <summary>
	/// Highlight of the tile the menu previews.
	/// </summary>
	public GameObject m_selected;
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
		// Registers here, as a tile may sit in an inactive grid; the menu ignores duplicates and
		// looks up worn items among all tiles.
		GetMenu().AddPurchaseable(this);

		bool unlocked = Unlocked;
		bool purchased = Purchased;
		bool isPowerup = m_shopData.m_type == DataHolder_Shop.EType.POWERUP;

		m_icon.spriteName = m_shopData.m_spriteName;
		m_icon.MakePixelPerfect();
		// Power-up icons take their boost colour, as in the results' unlock view.
		m_icon.color = isPowerup ? Core.GameManager.ObjectManager.DataHolderColor.m_boostColors[m_shopData.m_index] : Color.white;
		m_labelPrice.text = SharedData.FormatNumber(m_shopData.m_price);

		// Power-ups are bought again for more uses, so their price stays on show.
		SharedData.SetActiveUI(m_locked, !unlocked);
		SharedData.SetActiveUI(m_price, unlocked && (!purchased || isPowerup));
		SharedData.SetActiveUI(m_purchased, unlocked && purchased && !isPowerup);
		SharedData.SetActiveUI(m_equipped, Equipped && purchased);
	}
	#endregion

	#region Buttons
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

		menu.SetSelectedItem(this);

		if (Unlocked && Purchased)
		{
			ApplyEyeOrPattern(menu);
		}

		menu.UpdatePurchaseables();
	}

	/// <summary>
	/// Buys the item with saved gems (too few shows the top bar's popup). A bought item is equipped;
	/// a power-up gains one use each time it is bought.
	/// </summary>
	public void BtnClicked_Purchase()
	{
		UI_Menu menu = GetMenu();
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
