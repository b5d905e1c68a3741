// Stand-in for UnityEngine (Unity 4 era): the Color value type.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// RGBA colour with float components, normally 0..1. Converts implicitly to and from Vector4.
	/// </summary>
	[Serializable]
	public struct Color
	{
		#region Fields
		public float r;
		public float g;
		public float b;
		public float a;
		#endregion

		#region Construction
		public Color(float InR, float InG, float InB, float InA)
		{
			r = InR;
			g = InG;
			b = InB;
			a = InA;
		}
		#endregion

		#region Static values
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		/// <summary>Unity's yellow (1, 0.92, 0.016).</summary>
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		#endregion

		#region Properties
		/// <summary>Component by index: 0 r, 1 g, 2 b, 3 a.</summary>
		public float this[int InIndex]
		{
			get
			{
				switch (InIndex)
				{
					case 0: return r;
					case 1: return g;
					case 2: return b;
					case 3: return a;
					default: throw new IndexOutOfRangeException("Invalid Color index!");
				}
			}
			set
			{
				switch (InIndex)
				{
					case 0: r = value; break;
					case 1: g = value; break;
					case 2: b = value; break;
					case 3: a = value; break;
					default: throw new IndexOutOfRangeException("Invalid Color index!");
				}
			}
		}
		#endregion

		#region Methods
		public override bool Equals(object InOther)
		{
			if (!(InOther is Color))
			{
				return false;
			}
			Color other = (Color)InOther;
			return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
		}

		public override int GetHashCode()
		{
			return ((Vector4)this).GetHashCode();
		}

		/// <summary>Unity's text form: "RGBA(1.000, 1.000, 1.000, 1.000)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
		#endregion

		#region Operators
		/// <summary>Unity's approximate equality, as Vector4 (channels within about 1e-5).</summary>
		public static bool operator ==(Color InA, Color InB)
		{
			return (Vector4)InA == (Vector4)InB;
		}

		public static bool operator !=(Color InA, Color InB)
		{
			return !(InA == InB);
		}

		/// <summary>
		/// Only Color to Vector4 is defined in this stub. Unity also converts a Vector4 to a Color
		/// implicitly.
		/// </summary>
		public static implicit operator Vector4(Color InColor)
		{
			return new Vector4(InColor.r, InColor.g, InColor.b, InColor.a);
		}
		#endregion
	}
}
