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

		public Vector4(float InX, float InY, float InZ)
		{
			x = InX;
			y = InY;
			z = InZ;
			w = 0f;
		}

		public Vector4(float InX, float InY)
		{
			x = InX;
			y = InY;
			z = 0f;
			w = 0f;
		}

		public void Set(float InX, float InY, float InZ, float InW)
		{
			x = InX;
			y = InY;
			z = InZ;
			w = InW;
		}
		#endregion

		#region Static values
		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
		public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }
		#endregion

		#region Properties
		/// <summary>Component by index: 0 x, 1 y, 2 z, 3 w.</summary>
		public float this[int InIndex]
		{
			get
			{
				switch (InIndex)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					case 3: return w;
					default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
				}
			}
			set
			{
				switch (InIndex)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					case 3: w = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
				}
			}
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(Dot(this, this)); }
		}

		public float sqrMagnitude
		{
			get { return Dot(this, this); }
		}

		/// <summary>This vector with length 1, or zero when it is too short to have a direction.</summary>
		public Vector4 normalized
		{
			get
			{
				float mag = magnitude;
				if (mag > kEpsilon)
				{
					return this / mag;
				}
				return zero;
			}
		}
		#endregion

		#region Methods
		public void Normalize()
		{
			this = normalized;
		}

		public void Scale(Vector4 InScale)
		{
			x *= InScale.x;
			y *= InScale.y;
			z *= InScale.z;
			w *= InScale.w;
		}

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

		public static float Distance(Vector4 InA, Vector4 InB)
		{
			return (InA - InB).magnitude;
		}

		public static float SqrMagnitude(Vector4 InValue)
		{
			return InValue.sqrMagnitude;
		}

		/// <summary>Linear blend, InT clamped to 0..1.</summary>
		public static Vector4 Lerp(Vector4 InFrom, Vector4 InTo, float InT)
		{
			InT = Mathf.Clamp01(InT);
			return InFrom + (InTo - InFrom) * InT;
		}

		/// <summary>Moves InCurrent toward InTarget by at most InMaxDelta, never past it.</summary>
		public static Vector4 MoveTowards(Vector4 InCurrent, Vector4 InTarget, float InMaxDelta)
		{
			Vector4 delta = InTarget - InCurrent;
			float dist = delta.magnitude;
			if (dist <= InMaxDelta || dist == 0f)
			{
				return InTarget;
			}
			return InCurrent + delta / dist * InMaxDelta;
		}

		public static Vector4 Scale(Vector4 InA, Vector4 InB)
		{
			return new Vector4(InA.x * InB.x, InA.y * InB.y, InA.z * InB.z, InA.w * InB.w);
		}

		public static Vector4 Min(Vector4 InA, Vector4 InB)
		{
			return new Vector4(Math.Min(InA.x, InB.x), Math.Min(InA.y, InB.y), Math.Min(InA.z, InB.z), Math.Min(InA.w, InB.w));
		}

		public static Vector4 Max(Vector4 InA, Vector4 InB)
		{
			return new Vector4(Math.Max(InA.x, InB.x), Math.Max(InA.y, InB.y), Math.Max(InA.z, InB.z), Math.Max(InA.w, InB.w));
		}
		#endregion

		#region Operators
		public static Vector4 operator +(Vector4 InA, Vector4 InB)
		{
			return new Vector4(InA.x + InB.x, InA.y + InB.y, InA.z + InB.z, InA.w + InB.w);
		}

		public static Vector4 operator -(Vector4 InA, Vector4 InB)
		{
			return new Vector4(InA.x - InB.x, InA.y - InB.y, InA.z - InB.z, InA.w - InB.w);
		}

		public static Vector4 operator -(Vector4 InA)
		{
			return new Vector4(-InA.x, -InA.y, -InA.z, -InA.w);
		}

		public static Vector4 operator *(Vector4 InA, float InD)
		{
			return new Vector4(InA.x * InD, InA.y * InD, InA.z * InD, InA.w * InD);
		}

		public static Vector4 operator *(float InD, Vector4 InA)
		{
			return new Vector4(InA.x * InD, InA.y * InD, InA.z * InD, InA.w * InD);
		}

		public static Vector4 operator /(Vector4 InA, float InD)
		{
			return new Vector4(InA.x / InD, InA.y / InD, InA.z / InD, InA.w / InD);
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

		public static implicit operator Vector4(Vector3 InValue)
		{
			return new Vector4(InValue.x, InValue.y, InValue.z, 0f);
		}

		public static implicit operator Vector3(Vector4 InValue)
		{
			return new Vector3(InValue.x, InValue.y, InValue.z);
		}

		public static implicit operator Vector4(Vector2 InValue)
		{
			return new Vector4(InValue.x, InValue.y, 0f, 0f);
		}

		public static implicit operator Vector2(Vector4 InValue)
		{
			return new Vector2(InValue.x, InValue.y);
		}
		#endregion
	}
}
