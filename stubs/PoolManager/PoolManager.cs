// Stand-in for the pool manager plug-in (PathologicalGames): PoolManager.Pools, the live SpawnPools
// by pool name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// Entry point to the pools: PoolManager.Pools["FX"].Spawn(...).
	/// </summary>
	public static class PoolManager
	{
		#region Fields
		private static readonly SpawnPoolsDict s_pools = new SpawnPoolsDict();
		#endregion

		#region Properties
		/// <summary>
		/// Every live pool, by poolName.
		/// </summary>
		public static SpawnPoolsDict Pools
		{
			get { return s_pools; }
		}
		#endregion
	}

	/// <summary>
	/// The live SpawnPools by pool name. A pool registers itself when it wakes and leaves when it is
	/// destroyed (pools belong to their scene, so a scene load empties this). Unlike the plug-in,
	/// asking for a name that no pool has creates that pool on the fly (a new GameObject with a
	/// SpawnPool at the origin), so spawning never fails for want of a scene pool.
	/// </summary>
	public class SpawnPoolsDict
	{
		#region Fields
		private readonly List<SpawnPool> m_pools = new List<SpawnPool>();
		#endregion

		#region Lookup
		/// <summary>
		/// The pool with this name; created on the fly when there is none.
		/// </summary>
		public SpawnPool this[string InPoolName]
		{
			get
			{
				SpawnPool _pool;
				if (TryGetValue(InPoolName, out _pool))
				{
					return _pool;
				}
				return Create(InPoolName);
			}
		}

		/// <summary>
		/// Finds a live pool by name without creating one. The name is read at lookup time, so a
		/// pool named after it was added to its GameObject is still found.
		/// </summary>
		public bool TryGetValue(string InPoolName, out SpawnPool OutPool)
		{
			RemoveDestroyed();
			for (int i = 0; i < m_pools.Count; i++)
			{
				if (m_pools[i].LookupName == InPoolName)
				{
					OutPool = m_pools[i];
					return true;
				}
			}
			OutPool = null;
			return false;
		}
		#endregion

		#region Create
		/// <summary>
		/// Makes a new pool on its own GameObject ("<name>Pool") at the origin.
		/// </summary>
		public SpawnPool Create(string InPoolName)
		{
			GameObject _owner = new GameObject(InPoolName + "Pool");
			SpawnPool _pool = _owner.AddComponent<SpawnPool>();
			_pool.poolName = InPoolName;
			Add(_pool);
			return _pool;
		}
		#endregion

		#region Registration
		/// <summary>
		/// Called by SpawnPool when it wakes.
		/// </summary>
		internal void Add(SpawnPool InPool)
		{
			if (!m_pools.Contains(InPool))
			{
				m_pools.Add(InPool);
			}
		}

		/// <summary>
		/// Called by SpawnPool when it is destroyed.
		/// </summary>
		internal void Remove(SpawnPool InPool)
		{
			m_pools.Remove(InPool);
		}

		private void RemoveDestroyed()
		{
			for (int i = m_pools.Count - 1; i >= 0; i--)
			{
				if (m_pools[i] == null)
				{
					m_pools.RemoveAt(i);
				}
			}
		}
		#endregion
	}
}
