using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every shop item (power-ups, clothing, eyes, patterns) and the enums the menu navigates by.
/// Saved state (unlocked, purchased, equipped, uses, colours) is kept by StatManager under m_id.
/// </summary>
public class DataHolder_Shop : MonoBehaviour
{
	#region Enums
	public enum EType
	{
		POWERUP,
		CLOTHING,
		EYE,
		PATTERN,
	}

	/// <summary>
	/// UNASSIGNED must stay first: the menu's power-up selection starts at the default value.
	/// </summary>
	public enum EPowerupType
	{
		UNASSIGNED,
		JETPACK,
		MAGNET,
		SHIELD,
	}

	public enum EShopCategory
	{
		UNASSIGNED,
		AVATAR,
		CLOTHING,
		POWERUPS,
		LEADERBOARDS,
	}

	public enum EShopCustomize
	{
		UNASSIGNED,
		COLOR,
		PATTERN,
		EYES,
	}
	#endregion

	/// <summary>
	/// One shop item. A class, because callers compare it with null and share it by reference.
	/// </summary>
	[Serializable]
	public class ShopData
	{
		/// <summary>
		/// Save key of the item; also the id the outfit achievements name.
		/// </summary>
		public int m_id;
		/// <summary>
		/// Disabled items get no tile and do not count toward the unlock achievement.
		/// </summary>
		public bool m_enabled = true;
		public EType m_type;
		/// <summary>
		/// UNASSIGNED for anything that is not a power-up.
		/// </summary>
		public EPowerupType m_powerupType;
		/// <summary>
		/// Clothing accessory; StatManager.GetShopData(AnimalAccessoryDef) reads its defID on every
		/// item.
		/// </summary>
		public AnimalAccessoryDef m_animalAccessoryDef;
		/// <summary>
		/// Power-up: index into its DataHolder_Powerups list (and into m_boostColors). Eye or
		/// pattern: the avatar's eye or pattern index.
		/// </summary>
		public int m_index;
		/// <summary>
		/// Price in gems.
		/// </summary>
		public int m_price;
		/// <summary>
		/// Height a run must pass to unlock the item; -1 means unlocked from the start.
		/// </summary>
		public int m_heightToUnlock = -1;
		/// <summary>
		/// Owned without a purchase (the default of the saved purchased flag).
		/// </summary>
		public bool m_free;
		public string m_locName = string.Empty;
		public string m_locDescription = string.Empty;
		public string m_spriteName = string.Empty;
		/// <summary>
		/// Name of the child of the player that a power-up object hangs under.
		/// </summary>
		public string m_powerupAttachment = string.Empty;
		#region Default colour indexes
		public int m_defaultColorPattern;
		public int m_defaultColorEye;
		public int m_defaultColorAccessoryMain;
		public int m_defaultColorAccessorySecondary;
		#endregion
	}

	public List<ShopData> m_shopData = new List<ShopData>();
}
