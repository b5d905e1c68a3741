using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gem kinds, indexed by the region's m_gemIndexes and by a monkey's gem index.
/// </summary>
public class DataHolder_Gem : MonoBehaviour
{
	[Serializable]
	public class GemInfo
	{
		/// <summary>
		/// Pooled in "Pickups"; its root carries a Bonus_Gem.
		/// </summary>
		public GameObject m_gemPrefab;
	}

	public List<GemInfo> m_gems = new List<GemInfo>();
}
