using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wall tiles and decorations per theme, indexed like DataHolder_Region.m_theme.
/// </summary>
public class DataHolder_Tile : MonoBehaviour
{
	/// <summary>
	/// Wall prefabs for one region: the first wall of the region, the repeating walls and the wall
	/// that closes it.
	/// </summary>
	[Serializable]
	public class RegionResource
	{
		public List<Wall> m_tileStart = new List<Wall>();
		public List<Wall> m_tileMiddle = new List<Wall>();
		public List<Wall> m_tileEnd = new List<Wall>();
	}

	[Serializable]
	public class TileInfo
	{
		/// <summary>
		/// Decoration hung on wall nodes named m_nodeName, with chance m_percent (0-100). The
		/// decoration is a Resources path drawn from m_resourceName, placed in an optional
		/// m_prefab container.
		/// </summary>
		[Serializable]
		public class Attached
		{
			public float m_percent;
			public string m_nodeName = string.Empty;
			public GameObject m_prefab;
			public List<string> m_resourceName = new List<string>();
		}

		/// <summary>
		/// Floor under the first platform; carries a Ground.
		/// </summary>
		public GameObject m_prefabGround;
		/// <summary>
		/// Indexed by region.
		/// </summary>
		public List<RegionResource> m_regionResource = new List<RegionResource>();
		public List<Attached> m_attachments = new List<Attached>();
	}

	public List<TileInfo> m_tileInfo = new List<TileInfo>();
}
