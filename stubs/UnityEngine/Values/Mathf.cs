// Stand-in for UnityEngine (Unity 4 era): the Mathf static helpers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Float maths in Unity's shape: degrees/radians constants, clamps, blends and rounding.
	/// Rounding follows Unity (Math.Round, so halves go to the even number).
	/// </summary>
	public static class Mathf
	{
		#region Constants
		public const float PI = 3.14159274f;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		#endregion

		#region Trigonometry and powers
		public static float Sin(float InF) { return (float)Math.Sin(InF); }
		public static float Pow(float InF, float InP) { return (float)Math.Pow(InF, InP); }
		#endregion

		#region Abs, Min, Max, Sign
		public static float Abs(float InF) { return Math.Abs(InF); }

		public static float Min(float InA, float InB) { return InA < InB ? InA : InB; }

		public static float Max(float InA, float InB) { return InA > InB ? InA : InB; }
		#endregion

		#region Rounding
		public static float Floor(float InF) { return (float)Math.Floor(InF); }
		public static float Round(float InF) { return (float)Math.Round(InF); }
		public static int FloorToInt(float InF) { return (int)Math.Floor(InF); }
		public static int RoundToInt(float InF) { return (int)Math.Round(InF); }
		#endregion

		#region Clamps and blends
		public static float Clamp(float InValue, float InMin, float InMax)
		{
			if (InValue < InMin)
			{
				return InMin;
			}
			if (InValue > InMax)
			{
				return InMax;
			}
			return InValue;
		}

		public static int Clamp(int InValue, int InMin, int InMax)
		{
			if (InValue < InMin)
			{
				return InMin;
			}
			if (InValue > InMax)
			{
				return InMax;
			}
			return InValue;
		}

		public static float Clamp01(float InValue)
		{
			if (InValue < 0f)
			{
				return 0f;
			}
			if (InValue > 1f)
			{
				return 1f;
			}
			return InValue;
		}

		/// <summary>Linear blend from InA to InB, InT clamped to 0..1.</summary>
		public static float Lerp(float InA, float InB, float InT)
		{
			return InA + (InB - InA) * Clamp01(InT);
		}

		/// <summary>InT wrapped into 0..InLength (never negative).</summary>
		public static float Repeat(float InT, float InLength)
		{
			return InT - Floor(InT / InLength) * InLength;
		}
		#endregion
	}
}
