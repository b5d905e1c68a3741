using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Monkeys that sit on platforms and throw gems, the shared monkey prefab and its clip names.
/// </summary>
public class DataHolder_Monkey : MonoBehaviour
{
	/// <summary>
	/// One monkey rule. m_didSpawn is run state, cleared by LevelManager at the start of each run.
	/// </summary>
	[Serializable]
	public class MonkeyInfo
	{
		public bool m_didSpawn;
		/// <summary>
		/// Height from which it may appear, and the gap to the next monkey.
		/// </summary>
		public int m_heightIncrement;
		/// <summary>
		/// Region index the rule belongs to.
		/// </summary>
		public int m_tileIndex;
		public bool m_spawnOnce;
		/// <summary>
		/// Index into DataHolder_Gem.m_gems of the gem thrown.
		/// </summary>
		public int m_gemIndex;
		public int m_gemAmount;
	}

	public List<MonkeyInfo> m_monkeys = new List<MonkeyInfo>();

	/// <summary>
	/// Pooled in "Monkeys"; its root carries a Monkey.
	/// </summary>
	public GameObject m_monkeyPrefab;

	#region Clips
	public List<string> m_idle = new List<string>();
	public List<string> m_throw = new List<string>();
	#endregion
}
