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

		/// <summary>Opaque colour (alpha 1).</summary>
		public Color(float InR, float InG, float InB)
		{
			r = InR;
			g = InG;
			b = InB;
			a = 1f;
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
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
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

		/// <summary>Luminance (0.299 r + 0.587 g + 0.114 b).</summary>
		public float grayscale
		{
			get { return 0.299f * r + 0.587f * g + 0.114f * b; }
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

		#region Static methods
		/// <summary>Linear blend of every channel, InT clamped to 0..1.</summary>
		public static Color Lerp(Color InFrom, Color InTo, float InT)
		{
			InT = Mathf.Clamp01(InT);
			return new Color(
				InFrom.r + (InTo.r - InFrom.r) * InT,
				InFrom.g + (InTo.g - InFrom.g) * InT,
				InFrom.b + (InTo.b - InFrom.b) * InT,
				InFrom.a + (InTo.a - InFrom.a) * InT);
		}
		#endregion

		#region Operators
		public static Color operator +(Color InA, Color InB)
		{
			return new Color(InA.r + InB.r, InA.g + InB.g, InA.b + InB.b, InA.a + InB.a);
		}

		public static Color operator -(Color InA, Color InB)
		{
			return new Color(InA.r - InB.r, InA.g - InB.g, InA.b - InB.b, InA.a - InB.a);
		}

		public static Color operator *(Color InA, Color InB)
		{
			return new Color(InA.r * InB.r, InA.g * InB.g, InA.b * InB.b, InA.a * InB.a);
		}

		public static Color operator *(Color InA, float InD)
		{
			return new Color(InA.r * InD, InA.g * InD, InA.b * InD, InA.a * InD);
		}

		public static Color operator *(float InD, Color InA)
		{
			return new Color(InA.r * InD, InA.g * InD, InA.b * InD, InA.a * InD);
		}

		public static Color operator /(Color InA, float InD)
		{
			return new Color(InA.r / InD, InA.g / InD, InA.b / InD, InA.a / InD);
		}

		/// <summary>Unity's approximate equality, as Vector4 (channels within about 1e-5).</summary>
		public static bool operator ==(Color InA, Color InB)
		{
			return (Vector4)InA == (Vector4)InB;
		}

		public static bool operator !=(Color InA, Color InB)
		{
			return !(InA == InB);
		}

		public static implicit operator Vector4(Color InColor)
		{
			return new Vector4(InColor.r, InColor.g, InColor.b, InColor.a);
		}

		public static implicit operator Color(Vector4 InValue)
		{
			return new Color(InValue.x, InValue.y, InValue.z, InValue.w);
		}
		#endregion
	}
}
