using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pickup kinds. The index is the Bonus m_id, so LevelManager.BonusesUsed and this list must hold
/// the pickups in the same order; the summary pays m_useBonus gems per use.
/// </summary>
public class DataHolder_Pickup : MonoBehaviour
{
	[Serializable]
	public class PickupInfo
	{
		/// <summary>
		/// Pooled in "Pickups"; its root carries a Bonus.
		/// </summary>
		public GameObject m_pickupPrefab;
		/// <summary>
		/// Gems granted per use on the summary.
		/// </summary>
		public int m_useBonus;
		/// <summary>
		/// Summary row icon.
		/// </summary>
		public string m_spriteName = string.Empty;
	}

	public List<PickupInfo> m_pickups = new List<PickupInfo>();
}
