using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Platform kinds, indexed by the region tables (and by fixed indexes in EXTREME mode).
/// </summary>
public class DataHolder_Platform : MonoBehaviour
{
	[Serializable]
	public class PlatformInfo
	{
		/// <summary>
		/// Pooled in "Platforms"; its m_type decides whether it breaks.
		/// </summary>
		public Platform m_prefabPlatform;
	}

	public List<PlatformInfo> m_platforms = new List<PlatformInfo>();
}
