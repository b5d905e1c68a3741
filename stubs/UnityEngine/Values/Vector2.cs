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
		#endregion

		#region Static values
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		#endregion

		#region Methods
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

		#region Operators
		public static Vector2 operator -(Vector2 InA, Vector2 InB)
		{
			return new Vector2(InA.x - InB.x, InA.y - InB.y);
		}

		public static implicit operator Vector2(Vector3 InValue)
		{
			return new Vector2(InValue.x, InValue.y);
		}
		#endregion
	}
}
