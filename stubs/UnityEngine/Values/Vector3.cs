// Stand-in for UnityEngine (Unity 4 era): the Vector3 value type.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Three-component float vector: positions, directions and scales (Unity's left-handed axes,
	/// x right, y up, z forward).
	/// </summary>
	[Serializable]
	public struct Vector3
	{
		#region Constants
		public const float kEpsilon = 1E-05f;
		#endregion

		#region Fields
		public float x;
		public float y;
		public float z;
		#endregion

		#region Construction
		public Vector3(float InX, float InY, float InZ)
		{
			x = InX;
			y = InY;
			z = InZ;
		}
		#endregion

		#region Static values
		/// <summary>
		/// Unity's Vector3 also has down and back; this stub lacks them, so code that uses them
		/// does not build against it.
		/// </summary>
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		#endregion

		#region Properties
		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		/// <summary>This vector with length 1, or zero when it is too short to have a direction.</summary>
		public Vector3 normalized
		{
			get { return Normalize(this); }
		}
		#endregion

		#region Methods
		public override bool Equals(object InOther)
		{
			if (!(InOther is Vector3))
			{
				return false;
			}
			Vector3 other = (Vector3)InOther;
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		/// <summary>Unity's text form, one decimal: "(1.0, 2.0, 3.0)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
		#endregion

		#region Static methods
		public static Vector3 Normalize(Vector3 InValue)
		{
			float mag = InValue.magnitude;
			if (mag > kEpsilon)
			{
				return InValue / mag;
			}
			return zero;
		}

		public static float Dot(Vector3 InA, Vector3 InB)
		{
			return InA.x * InB.x + InA.y * InB.y + InA.z * InB.z;
		}

		public static Vector3 Cross(Vector3 InA, Vector3 InB)
		{
			return new Vector3(
				InA.y * InB.z - InA.z * InB.y,
				InA.z * InB.x - InA.x * InB.z,
				InA.x * InB.y - InA.y * InB.x);
		}

		public static float Distance(Vector3 InA, Vector3 InB)
		{
			return (InA - InB).magnitude;
		}

		public static float SqrMagnitude(Vector3 InValue)
		{
			return InValue.sqrMagnitude;
		}

		/// <summary>Linear blend, InT clamped to 0..1.</summary>
		public static Vector3 Lerp(Vector3 InFrom, Vector3 InTo, float InT)
		{
			InT = Mathf.Clamp01(InT);
			return new Vector3(
				InFrom.x + (InTo.x - InFrom.x) * InT,
				InFrom.y + (InTo.y - InFrom.y) * InT,
				InFrom.z + (InTo.z - InFrom.z) * InT);
		}

		public static Vector3 Scale(Vector3 InA, Vector3 InB)
		{
			return new Vector3(InA.x * InB.x, InA.y * InB.y, InA.z * InB.z);
		}
		#endregion

		#region Operators
		public static Vector3 operator +(Vector3 InA, Vector3 InB)
		{
			return new Vector3(InA.x + InB.x, InA.y + InB.y, InA.z + InB.z);
		}

		public static Vector3 operator -(Vector3 InA, Vector3 InB)
		{
			return new Vector3(InA.x - InB.x, InA.y - InB.y, InA.z - InB.z);
		}

		/// <summary>
		/// Only vector times float is defined here. Unity also has float times vector and unary
		/// minus, which this stub lacks.
		/// </summary>
		public static Vector3 operator *(Vector3 InA, float InD)
		{
			return new Vector3(InA.x * InD, InA.y * InD, InA.z * InD);
		}

		public static Vector3 operator /(Vector3 InA, float InD)
		{
			return new Vector3(InA.x / InD, InA.y / InD, InA.z / InD);
		}

		/// <summary>Unity's approximate equality: the vectors differ by less than 1e-5.</summary>
		public static bool operator ==(Vector3 InA, Vector3 InB)
		{
			return SqrMagnitude(InA - InB) < kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector3 InA, Vector3 InB)
		{
			return !(InA == InB);
		}
		#endregion
	}
}
