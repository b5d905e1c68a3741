// Stand-in for UnityEngine (Unity 4 era): the Vector4 value type.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Four-component float vector (NGUI clip ranges, homogeneous points, colours as vectors).
	/// </summary>
	[Serializable]
	public struct Vector4
	{
		#region Constants
		public const float kEpsilon = 1E-05f;
		#endregion

		#region Fields
		public float x;
		public float y;
		public float z;
		public float w;
		#endregion

		#region Construction
		public Vector4(float InX, float InY, float InZ, float InW)
		{
			x = InX;
			y = InY;
			z = InZ;
			w = InW;
		}
		#endregion

		#region Static values
		/// <summary>
		/// Unity's Vector4 also has the +, * and / operators and conversions to and from Vector3,
		/// which this stub lacks.
		/// </summary>
		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
		#endregion

		#region Properties
		public float sqrMagnitude
		{
			get { return Dot(this, this); }
		}
		#endregion

		#region Methods
		public override bool Equals(object InOther)
		{
			if (!(InOther is Vector4))
			{
				return false;
			}
			Vector4 other = (Vector4)InOther;
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		/// <summary>Unity's text form, one decimal: "(1.0, 2.0, 3.0, 4.0)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
		#endregion

		#region Static methods
		public static float Dot(Vector4 InA, Vector4 InB)
		{
			return InA.x * InB.x + InA.y * InB.y + InA.z * InB.z + InA.w * InB.w;
		}

		public static float SqrMagnitude(Vector4 InValue)
		{
			return InValue.sqrMagnitude;
		}
		#endregion

		#region Operators
		public static Vector4 operator -(Vector4 InA, Vector4 InB)
		{
			return new Vector4(InA.x - InB.x, InA.y - InB.y, InA.z - InB.z, InA.w - InB.w);
		}

		/// <summary>Unity's approximate equality: the vectors differ by less than 1e-5.</summary>
		public static bool operator ==(Vector4 InA, Vector4 InB)
		{
			return SqrMagnitude(InA - InB) < kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector4 InA, Vector4 InB)
		{
			return !(InA == InB);
		}
		#endregion
	}
}
