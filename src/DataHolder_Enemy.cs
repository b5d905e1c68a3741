using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy kinds the level may spawn in place of a platform, the shared enemy prefab and the enemy
/// clip names. A region lists the indexes of m_enemies it allows.
/// </summary>
public class DataHolder_Enemy : MonoBehaviour
{
	/// <summary>
	/// One spawnable enemy kind; every kind uses m_prefabEnemy with these settings.
	/// </summary>
	[Serializable]
	public class EnemyInfo
	{
		public Vector3 m_rotation;
		public bool m_canShoot;
		/// <summary>
		/// Seconds between shots.
		/// </summary>
		public float m_fireSpeed;
		public float m_projectileSpeed;
		public float m_moveSpeed;
	}

	public List<EnemyInfo> m_enemies = new List<EnemyInfo>();

	/// <summary>
	/// Pooled in "Enemies"; its root carries an Enemy.
	/// </summary>
	public GameObject m_prefabEnemy;

	#region Clips
	public List<string> m_animIdle = new List<string>();
	public List<string> m_animLookL = new List<string>();
	public List<string> m_animLookR = new List<string>();
	public List<string> m_animSpawnIn = new List<string>();
	public List<string> m_animHit = new List<string>();
	public List<string> m_animAttack = new List<string>();
	#endregion
}
