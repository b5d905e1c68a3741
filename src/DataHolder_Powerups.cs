using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How each purchasable power-up is built on the player, per type, indexed by ShopData.m_index.
/// </summary>
public class DataHolder_Powerups : MonoBehaviour
{
	[Serializable]
	public class PowerupsInfo
	{
		/// <summary>
		/// Carries the Powerup_Jetpack, Powerup_Magnet or Powerup_Shield.
		/// </summary>
		public GameObject m_prefabInfo;
		public Vector3 m_scale = Vector3.one;
		public Vector3 m_offset;
		/// <summary>
		/// Local Euler angles under the attachment.
		/// </summary>
		public Vector3 m_rotation;
		/// <summary>
		/// Resources path of the visible model.
		/// </summary>
		public string m_resourceName = string.Empty;
		/// <summary>
		/// Written to the model's materials as _RedColor and _GreenColor.
		/// </summary>
		public Color m_colorR = Color.white;
		public Color m_colorG = Color.white;
	}

	public List<PowerupsInfo> m_powerupBoosts = new List<PowerupsInfo>();
	public List<PowerupsInfo> m_powerupMagnets = new List<PowerupsInfo>();
	public List<PowerupsInfo> m_powerupShields = new List<PowerupsInfo>();
}
