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

		public Vector3(float InX, float InY)
		{
			x = InX;
			y = InY;
			z = 0f;
		}

		public void Set(float InX, float InY, float InZ)
		{
			x = InX;
			y = InY;
			z = InZ;
		}
		#endregion

		#region Static values
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
		#endregion

		#region Properties
		/// <summary>Component by index: 0 x, 1 y, 2 z.</summary>
		public float this[int InIndex]
		{
			get
			{
				switch (InIndex)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (InIndex)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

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
		public void Normalize()
		{
			this = Normalize(this);
		}

		public void Scale(Vector3 InScale)
		{
			x *= InScale.x;
			y *= InScale.y;
			z *= InScale.z;
		}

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

		public string ToString(string InFormat)
		{
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})",
				x.ToString(InFormat, CultureInfo.InvariantCulture),
				y.ToString(InFormat, CultureInfo.InvariantCulture),
				z.ToString(InFormat, CultureInfo.InvariantCulture));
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

		/// <summary>Moves InCurrent toward InTarget by at most InMaxDelta, never past it.</summary>
		public static Vector3 MoveTowards(Vector3 InCurrent, Vector3 InTarget, float InMaxDelta)
		{
			Vector3 delta = InTarget - InCurrent;
			float dist = delta.magnitude;
			if (dist <= InMaxDelta || dist == 0f)
			{
				return InTarget;
			}
			return InCurrent + delta / dist * InMaxDelta;
		}

		public static Vector3 Scale(Vector3 InA, Vector3 InB)
		{
			return new Vector3(InA.x * InB.x, InA.y * InB.y, InA.z * InB.z);
		}

		/// <summary>Unsigned angle between two directions in degrees (0..180).</summary>
		public static float Angle(Vector3 InFrom, Vector3 InTo)
		{
			float dot = Dot(InFrom.normalized, InTo.normalized);
			return (float)Math.Acos(Mathf.Clamp(dot, -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector3 ClampMagnitude(Vector3 InValue, float InMaxLength)
		{
			if (InValue.sqrMagnitude > InMaxLength * InMaxLength)
			{
				return InValue.normalized * InMaxLength;
			}
			return InValue;
		}

		public static Vector3 Min(Vector3 InA, Vector3 InB)
		{
			return new Vector3(Math.Min(InA.x, InB.x), Math.Min(InA.y, InB.y), Math.Min(InA.z, InB.z));
		}

		public static Vector3 Max(Vector3 InA, Vector3 InB)
		{
			return new Vector3(Math.Max(InA.x, InB.x), Math.Max(InA.y, InB.y), Math.Max(InA.z, InB.z));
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

		public static Vector3 operator -(Vector3 InA)
		{
			return new Vector3(-InA.x, -InA.y, -InA.z);
		}

		public static Vector3 operator *(Vector3 InA, float InD)
		{
			return new Vector3(InA.x * InD, InA.y * InD, InA.z * InD);
		}

		public static Vector3 operator *(float InD, Vector3 InA)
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
