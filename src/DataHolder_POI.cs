using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points of interest: scenery spawned once per run when its height is passed.
/// </summary>
public class DataHolder_POI : MonoBehaviour
{
	/// <summary>
	/// A class, because LevelManager writes m_spawned through the list element. m_spawned is run
	/// state, cleared at the start of each run.
	/// </summary>
	[Serializable]
	public class PointOfInterestInfo
	{
		public bool m_spawned;
		public int m_height;
		/// <summary>
		/// Euler angles at spawn.
		/// </summary>
		public Vector3 m_rotation;
		/// <summary>
		/// Pooled in "POI"; its root carries a PointOfInterest.
		/// </summary>
		public GameObject m_prefab;
		/// <summary>
		/// Spawn position in level space.
		/// </summary>
		public Vector3 m_offset;
		public Vector3 m_scale = Vector3.one;
		public float m_rotationSpeed;
		/// <summary>
		/// Rotation axis, scaled by m_rotationSpeed.
		/// </summary>
		public Vector3 m_rotator;
		public float m_moveSpeed;
	}

	public List<PointOfInterestInfo> m_pointOfInterest = new List<PointOfInterestInfo>();
}
