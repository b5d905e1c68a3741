// Stand-in for the pool manager plug-in (PathologicalGames): SpawnPool, a named pool that spawns,
// reuses and despawns instances of prefabs and tells them with OnSpawned / OnDespawned.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// A pool on a GameObject; that GameObject's transform is the group that holds the despawned
	/// instances (keep it at the origin with no rotation and unit scale). Spawn reuses a despawned
	/// instance of the same prefab when one is free, else instantiates the prefab; it places and
	/// activates the instance, then sends it OnSpawned. Despawn sends OnDespawned, deactivates the
	/// instance and parents it back under the group. Any prefab may be spawned: it is added to the
	/// pool on first use. The pool registers in PoolManager.Pools while it is alive.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		#region Fields
		/// <summary>
		/// The name PoolManager.Pools finds this pool by. When empty, the GameObject's name without a
		/// trailing "Pool" is used.
		/// </summary>
		public string poolName = "";

		private readonly List<Transform> m_spawned = new List<Transform>();
		private readonly Dictionary<Transform, List<Transform>> m_despawned = new Dictionary<Transform, List<Transform>>();
		private readonly Dictionary<Transform, Transform> m_prefabOfInstance = new Dictionary<Transform, Transform>();
		private readonly Dictionary<string, Transform> m_prefabs = new Dictionary<string, Transform>();
		private int m_instanceCount = 0;
		#endregion

		#region Properties
		/// <summary>
		/// The transform despawned instances are parented under (this pool's own transform).
		/// </summary>
		public Transform group
		{
			get { return transform; }
		}
		#endregion

		#region Unity
		private void Awake()
		{
			PoolManager.Pools.Add(this);
		}

		private void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}
		#endregion

		#region Spawn
		public Transform Spawn(Transform InPrefab, Vector3 InPosition, Quaternion InRotation)
		{
			return Spawn(InPrefab, InPosition, InRotation, null);
		}

		/// <summary>
		/// Spawns an instance of the prefab at the world position and rotation. With a parent the
		/// instance is moved under it (keeping its world placement), else it stays under the group.
		/// </summary>
		public Transform Spawn(Transform InPrefab, Vector3 InPosition, Quaternion InRotation, Transform InParent)
		{
			if (InPrefab == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": cannot spawn a null prefab.");
				return null;
			}

			m_prefabs[InPrefab.name] = InPrefab;

			Transform _instance = TakeDespawned(InPrefab);
			if (_instance == null)
			{
				_instance = (Transform)Object.Instantiate(InPrefab, InPosition, InRotation);
				m_instanceCount++;
				_instance.name = InPrefab.name + m_instanceCount.ToString("000");
				m_prefabOfInstance[_instance] = InPrefab;
			}

			_instance.parent = group;
			_instance.position = InPosition;
			_instance.rotation = InRotation;
			m_spawned.Add(_instance);
			_instance.gameObject.SetActive(true);

			if (InParent != null)
			{
				_instance.parent = InParent;
			}

			_instance.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return _instance;
		}

		/// <summary>
		/// Spawns a particle system prefab; the instance despawns itself once the system's duration
		/// has passed (a looping system stays until it is despawned).
		/// </summary>
		public ParticleSystem Spawn(ParticleSystem InPrefab, Vector3 InPosition, Quaternion InRotation)
		{
			if (InPrefab == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": cannot spawn a null particle system.");
				return null;
			}

			Transform _instance = Spawn(InPrefab.transform, InPosition, InRotation, null);
			ParticleSystem _system = _instance.GetComponent<ParticleSystem>();
			if (_system != null && !_system.loop)
			{
				StartCoroutine(DespawnWhenFinished(_instance, _system.duration));
			}
			return _system;
		}

		private IEnumerator DespawnWhenFinished(Transform InInstance, float InDuration)
		{
			// At least one frame, so a placeholder system with no duration still shows.
			yield return null;
			if (InDuration > 0f)
			{
				yield return new WaitForSeconds(InDuration);
			}
			if (IsSpawned(InInstance))
			{
				Despawn(InInstance);
			}
		}

		private Transform TakeDespawned(Transform InPrefab)
		{
			List<Transform> _free;
			if (!m_despawned.TryGetValue(InPrefab, out _free))
			{
				return null;
			}
			while (_free.Count > 0)
			{
				Transform _instance = _free[_free.Count - 1];
				_free.RemoveAt(_free.Count - 1);
				if (_instance != null)
				{
					return _instance;
				}
			}
			return null;
		}
		#endregion

		#region Despawn
		/// <summary>
		/// Returns a spawned instance to the pool. An instance this pool did not spawn, or one already
		/// despawned, is left alone with a warning.
		/// </summary>
		public void Despawn(Transform InInstance)
		{
			if (InInstance == null)
			{
				return;
			}
			if (!m_spawned.Remove(InInstance))
			{
				Debug.LogWarning("SpawnPool " + poolName + ": " + InInstance.name + " is not spawned by this pool; not despawned.");
				return;
			}

			Transform _prefab = m_prefabOfInstance[InInstance];
			List<Transform> _free;
			if (!m_despawned.TryGetValue(_prefab, out _free))
			{
				_free = new List<Transform>();
				m_despawned[_prefab] = _free;
			}
			_free.Add(InInstance);

			InInstance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			InInstance.gameObject.SetActive(false);
			InInstance.parent = group;
		}

		public bool IsSpawned(Transform InInstance)
		{
			return InInstance != null && m_spawned.Contains(InInstance);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// The name the pool is looked up by: poolName, or the GameObject's name without "Pool".
		/// </summary>
		internal string LookupName
		{
			get
			{
				if (!string.IsNullOrEmpty(poolName))
				{
					return poolName;
				}
				string _name = gameObject.name;
				if (_name.EndsWith("Pool"))
				{
					_name = _name.Substring(0, _name.Length - 4);
				}
				return _name;
			}
		}
		#endregion
	}
}
