// Stand-in for UnityEngine (Unity 4 era): the Vector2 value type.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Two-component float vector (screen and touch positions, rect centres). Converts implicitly
	/// to and from Vector3, dropping z or setting it to 0.
	/// </summary>
	[Serializable]
	public struct Vector2
	{
		#region Constants
		public const float kEpsilon = 1E-05f;
		#endregion

		#region Fields
		public float x;
		public float y;
		#endregion

		#region Construction
		public Vector2(float InX, float InY)
		{
			x = InX;
			y = InY;
		}

		public void Set(float InX, float InY)
		{
			x = InX;
			y = InY;
		}
		#endregion

		#region Static values
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 down { get { return new Vector2(0f, -1f); } }
		public static Vector2 left { get { return new Vector2(-1f, 0f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }
		#endregion

		#region Properties
		/// <summary>Component by index: 0 x, 1 y.</summary>
		public float this[int InIndex]
		{
			get
			{
				switch (InIndex)
				{
					case 0: return x;
					case 1: return y;
					default: throw new IndexOutOfRangeException("Invalid Vector2 index!");
				}
			}
			set
			{
				switch (InIndex)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector2 index!");
				}
			}
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y; }
		}

		/// <summary>This vector with length 1, or zero when it is too short to have a direction.</summary>
		public Vector2 normalized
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

		public void Scale(Vector2 InScale)
		{
			x *= InScale.x;
			y *= InScale.y;
		}

		public override bool Equals(object InOther)
		{
			if (!(InOther is Vector2))
			{
				return false;
			}
			Vector2 other = (Vector2)InOther;
			return x.Equals(other.x) && y.Equals(other.y);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		/// <summary>Unity's text form, one decimal: "(1.0, 2.0)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
		#endregion

		#region Static methods
		public static float Dot(Vector2 InA, Vector2 InB)
		{
			return InA.x * InB.x + InA.y * InB.y;
		}

		public static float Distance(Vector2 InA, Vector2 InB)
		{
			return (InA - InB).magnitude;
		}

		public static float SqrMagnitude(Vector2 InValue)
		{
			return InValue.sqrMagnitude;
		}

		/// <summary>Linear blend, InT clamped to 0..1.</summary>
		public static Vector2 Lerp(Vector2 InFrom, Vector2 InTo, float InT)
		{
			InT = Mathf.Clamp01(InT);
			return new Vector2(InFrom.x + (InTo.x - InFrom.x) * InT, InFrom.y + (InTo.y - InFrom.y) * InT);
		}

		/// <summary>Moves InCurrent toward InTarget by at most InMaxDelta, never past it.</summary>
		public static Vector2 MoveTowards(Vector2 InCurrent, Vector2 InTarget, float InMaxDelta)
		{
			Vector2 delta = InTarget - InCurrent;
			float dist = delta.magnitude;
			if (dist <= InMaxDelta || dist == 0f)
			{
				return InTarget;
			}
			return InCurrent + delta / dist * InMaxDelta;
		}

		public static Vector2 Scale(Vector2 InA, Vector2 InB)
		{
			return new Vector2(InA.x * InB.x, InA.y * InB.y);
		}

		/// <summary>Unsigned angle between two directions in degrees (0..180).</summary>
		public static float Angle(Vector2 InFrom, Vector2 InTo)
		{
			float dot = Dot(InFrom.normalized, InTo.normalized);
			return (float)Math.Acos(Mathf.Clamp(dot, -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector2 ClampMagnitude(Vector2 InValue, float InMaxLength)
		{
			if (InValue.sqrMagnitude > InMaxLength * InMaxLength)
			{
				return InValue.normalized * InMaxLength;
			}
			return InValue;
		}

		public static Vector2 Min(Vector2 InA, Vector2 InB)
		{
			return new Vector2(Math.Min(InA.x, InB.x), Math.Min(InA.y, InB.y));
		}

		public static Vector2 Max(Vector2 InA, Vector2 InB)
		{
			return new Vector2(Math.Max(InA.x, InB.x), Math.Max(InA.y, InB.y));
		}
		#endregion

		#region Operators
		public static Vector2 operator +(Vector2 InA, Vector2 InB)
		{
			return new Vector2(InA.x + InB.x, InA.y + InB.y);
		}

		public static Vector2 operator -(Vector2 InA, Vector2 InB)
		{
			return new Vector2(InA.x - InB.x, InA.y - InB.y);
		}

		public static Vector2 operator -(Vector2 InA)
		{
			return new Vector2(-InA.x, -InA.y);
		}

		public static Vector2 operator *(Vector2 InA, float InD)
		{
			return new Vector2(InA.x * InD, InA.y * InD);
		}

		public static Vector2 operator *(float InD, Vector2 InA)
		{
			return new Vector2(InA.x * InD, InA.y * InD);
		}

		public static Vector2 operator /(Vector2 InA, float InD)
		{
			return new Vector2(InA.x / InD, InA.y / InD);
		}

		/// <summary>Unity's approximate equality: the vectors differ by less than 1e-5.</summary>
		public static bool operator ==(Vector2 InA, Vector2 InB)
		{
			return SqrMagnitude(InA - InB) < kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector2 InA, Vector2 InB)
		{
			return !(InA == InB);
		}

		public static implicit operator Vector2(Vector3 InValue)
		{
			return new Vector2(InValue.x, InValue.y);
		}

		public static implicit operator Vector3(Vector2 InValue)
		{
			return new Vector3(InValue.x, InValue.y, 0f);
		}
		#endregion
	}
}
