using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level layout per theme: the regions climbed through, each with its platform, pickup, enemy and
/// gem tables, plus the jump the player gets on a revive.
/// </summary>
public class DataHolder_Region : MonoBehaviour
{
	/// <summary>
	/// One entry of a draw table. Percentages are cumulative thresholds on a 0-100 roll: the first
	/// entry whose m_percentage is at or above the roll wins.
	/// </summary>
	[Serializable]
	public class SpawnChance
	{
		/// <summary>
		/// Index into DataHolder_Platform.m_platforms or DataHolder_Pickup.m_pickups.
		/// </summary>
		public int m_index;
		public float m_percentage;
	}

	/// <summary>
	/// One band of height. A class, because LevelManager holds null for "no region yet".
	/// </summary>
	[Serializable]
	public class Region
	{
		/// <summary>
		/// Height where the region begins; regions are listed in ascending order.
		/// </summary>
		public int m_heightStart;
		/// <summary>
		/// Ambience sound id; empty keeps the previous ambience.
		/// </summary>
		public string m_ambienceAudio = string.Empty;
		public float m_platformSpacingMin;
		public float m_platformSpacingMax;
		public List<SpawnChance> m_platforms = new List<SpawnChance>();
		public List<SpawnChance> m_pickups = new List<SpawnChance>();
		public float m_pickupHeightIncrement;
		/// <summary>
		/// Pickup table used in SPEED mode, spaced by a random increment between min and max.
		/// </summary>
		public List<SpawnChance> m_pickupsSpeedRun = new List<SpawnChance>();
		public int m_pickupSpeedRunHeightIncrementMin;
		public int m_pickupSpeedRunHeightIncrementMax;
		/// <summary>
		/// Secondary pickup table.
		/// </summary>
		public List<SpawnChance> m_pickups2 = new List<SpawnChance>();
		public float m_pickup2HeightIncrement;
		/// <summary>
		/// Indexes into DataHolder_Enemy.m_enemies.
		/// </summary>
		public List<int> m_enemyIndexes = new List<int>();
		public float m_enemyHeightIncrement;
		/// <summary>
		/// Chance (0-100) of a gem on a free platform.
		/// </summary>
		public float m_randomGemPercent;
		/// <summary>
		/// Indexes into DataHolder_Gem.m_gems.
		/// </summary>
		public List<int> m_gemIndexes = new List<int>();
	}

	/// <summary>
	/// The regions of one theme, indexed by StatManager.GetTheme().
	/// </summary>
	[Serializable]
	public class Theme
	{
		public List<Region> m_region = new List<Region>();
	}

	public List<Theme> m_theme = new List<Theme>();

	#region Revive
	public Actor_Player.Jump m_reviveJumpAnimation = Actor_Player.Jump.REVIVE;
	public int m_reviveJumpHeight;
	public float m_reviveJumpSpeed;
	#endregion
}
