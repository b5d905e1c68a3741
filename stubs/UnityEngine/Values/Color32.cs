// Stand-in for UnityEngine (Unity 4 era): the Color32 value type.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// RGBA colour with byte components 0..255. Converts implicitly to and from Color.
	/// </summary>
	[Serializable]
	public struct Color32
	{
		#region Fields
		public byte r;
		public byte g;
		public byte b;
		public byte a;
		#endregion

		#region Construction
		public Color32(byte InR, byte InG, byte InB, byte InA)
		{
			r = InR;
			g = InG;
			b = InB;
			a = InA;
		}
		#endregion

		#region Methods
		/// <summary>Unity's text form: "RGBA(255, 255, 255, 255)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
		}
		#endregion

		#region Static methods
		public static Color32 Lerp(Color32 InFrom, Color32 InTo, float InT)
		{
			InT = Mathf.Clamp01(InT);
			return new Color32(
				(byte)(InFrom.r + (InTo.r - InFrom.r) * InT),
				(byte)(InFrom.g + (InTo.g - InFrom.g) * InT),
				(byte)(InFrom.b + (InTo.b - InFrom.b) * InT),
				(byte)(InFrom.a + (InTo.a - InFrom.a) * InT));
		}
		#endregion

		#region Operators
		/// <summary>Each channel clamped to 0..1, scaled to 0..255 and truncated, as Unity does.</summary>
		public static implicit operator Color32(Color InColor)
		{
			return new Color32(ToByte(InColor.r), ToByte(InColor.g), ToByte(InColor.b), ToByte(InColor.a));
		}

		public static implicit operator Color(Color32 InColor)
		{
			return new Color(InColor.r / 255f, InColor.g / 255f, InColor.b / 255f, InColor.a / 255f);
		}

		private static byte ToByte(float InValue)
		{
			return (byte)(Mathf.Clamp01(InValue) * 255f);
		}
		#endregion
	}
}
