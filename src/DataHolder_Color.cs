using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Colour palettes of the colour pickers. Saved colour ids index these lists directly, so each
/// default id must lie inside its list.
/// </summary>
public class DataHolder_Color : MonoBehaviour
{
	public List<Color> m_avatarColors1 = new List<Color>();
	public List<Color> m_avatarColors2 = new List<Color>();
	public List<Color> m_patternColors = new List<Color>();
	public List<Color> m_eyeColors = new List<Color>();
	public List<Color> m_accessoryColors1 = new List<Color>();
	public List<Color> m_accessoryColors2 = new List<Color>();
	/// <summary>
	/// Tint of a power-up icon, indexed by the power-up's ShopData.m_index.
	/// </summary>
	public List<Color> m_boostColors = new List<Color>();

	#region Defaults
	/// <summary>
	/// Index into m_avatarColors1 used until a main colour is saved.
	/// </summary>
	public int m_defaultAvatarColor1;
	/// <summary>
	/// Index into m_avatarColors2 used until a secondary colour is saved.
	/// </summary>
	public int m_defaultAvatarColor2;
	#endregion
}
