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

		#region Methods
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
	}
}
