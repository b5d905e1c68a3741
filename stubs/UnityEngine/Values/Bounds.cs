// Stand-in for UnityEngine (Unity 4 era): the Bounds value type.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Axis-aligned box given by its centre and half-size (extents).
	/// </summary>
	[Serializable]
	public struct Bounds
	{
		#region Fields
		private Vector3 m_Center;
		private Vector3 m_Extents;
		#endregion

		#region Construction
		/// <summary>Box around InCenter with full size InSize.</summary>
		public Bounds(Vector3 InCenter, Vector3 InSize)
		{
			m_Center = InCenter;
			m_Extents = InSize * 0.5f;
		}
		#endregion

		#region Properties
		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return m_Extents; }
			set { m_Extents = value; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
			set { SetMinMax(min, value); }
		}
		#endregion

		#region Methods
		public void SetMinMax(Vector3 InMin, Vector3 InMax)
		{
			m_Extents = (InMax - InMin) * 0.5f;
			m_Center = InMin + m_Extents;
		}

		/// <summary>True when InPoint lies inside or on the box.</summary>
		public bool Contains(Vector3 InPoint)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return InPoint.x >= lo.x && InPoint.x <= hi.x
				&& InPoint.y >= lo.y && InPoint.y <= hi.y
				&& InPoint.z >= lo.z && InPoint.z <= hi.z;
		}

		public override bool Equals(object InOther)
		{
			if (!(InOther is Bounds))
			{
				return false;
			}
			Bounds other = (Bounds)InOther;
			return m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents);
		}

		public override int GetHashCode()
		{
			return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2);
		}

		/// <summary>Unity's text form: "Center: (0.0, 0.0, 0.0), Extents: (0.5, 0.5, 0.5)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents);
		}
		#endregion

		#region Operators
		public static bool operator ==(Bounds InA, Bounds InB)
		{
			return InA.center == InB.center && InA.extents == InB.extents;
		}

		public static bool operator !=(Bounds InA, Bounds InB)
		{
			return !(InA == InB);
		}
		#endregion
	}
}
