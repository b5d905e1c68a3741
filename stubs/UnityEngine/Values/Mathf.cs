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
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		/// <summary>The smallest positive float, as Unity's Mathf.Epsilon.</summary>
		public static readonly float Epsilon = float.Epsilon;
		#endregion

		#region Trigonometry and powers
		public static float Sin(float InF) { return (float)Math.Sin(InF); }
		public static float Cos(float InF) { return (float)Math.Cos(InF); }
		public static float Tan(float InF) { return (float)Math.Tan(InF); }
		public static float Asin(float InF) { return (float)Math.Asin(InF); }
		public static float Acos(float InF) { return (float)Math.Acos(InF); }
		public static float Atan2(float InY, float InX) { return (float)Math.Atan2(InY, InX); }
		public static float Sqrt(float InF) { return (float)Math.Sqrt(InF); }
		public static float Pow(float InF, float InP) { return (float)Math.Pow(InF, InP); }
		public static float Log(float InF) { return (float)Math.Log(InF); }
		public static float Log(float InF, float InBase) { return (float)Math.Log(InF, InBase); }
		#endregion

		#region Abs, Min, Max, Sign
		public static float Abs(float InF) { return Math.Abs(InF); }
		public static int Abs(int InValue) { return Math.Abs(InValue); }

		public static float Min(float InA, float InB) { return InA < InB ? InA : InB; }
		public static int Min(int InA, int InB) { return InA < InB ? InA : InB; }

		/// <summary>Smallest of the values; 0 when none are given.</summary>
		public static float Min(params float[] InValues)
		{
			if (InValues.Length == 0)
			{
				return 0f;
			}
			float result = InValues[0];
			for (int i = 1; i < InValues.Length; i++)
			{
				if (InValues[i] < result)
				{
					result = InValues[i];
				}
			}
			return result;
		}

		/// <summary>Smallest of the values; 0 when none are given.</summary>
		public static int Min(params int[] InValues)
		{
			if (InValues.Length == 0)
			{
				return 0;
			}
			int result = InValues[0];
			for (int i = 1; i < InValues.Length; i++)
			{
				if (InValues[i] < result)
				{
					result = InValues[i];
				}
			}
			return result;
		}

		public static float Max(float InA, float InB) { return InA > InB ? InA : InB; }
		public static int Max(int InA, int InB) { return InA > InB ? InA : InB; }

		/// <summary>Largest of the values; 0 when none are given.</summary>
		public static float Max(params float[] InValues)
		{
			if (InValues.Length == 0)
			{
				return 0f;
			}
			float result = InValues[0];
			for (int i = 1; i < InValues.Length; i++)
			{
				if (InValues[i] > result)
				{
					result = InValues[i];
				}
			}
			return result;
		}

		/// <summary>Largest of the values; 0 when none are given.</summary>
		public static int Max(params int[] InValues)
		{
			if (InValues.Length == 0)
			{
				return 0;
			}
			int result = InValues[0];
			for (int i = 1; i < InValues.Length; i++)
			{
				if (InValues[i] > result)
				{
					result = InValues[i];
				}
			}
			return result;
		}

		/// <summary>1 for zero or positive, -1 for negative (Unity never returns 0).</summary>
		public static float Sign(float InF) { return InF < 0f ? -1f : 1f; }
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

		/// <summary>Moves InCurrent toward InTarget by at most InMaxDelta, never past it.</summary>
		public static float MoveTowards(float InCurrent, float InTarget, float InMaxDelta)
		{
			if (Math.Abs(InTarget - InCurrent) <= InMaxDelta)
			{
				return InTarget;
			}
			return InCurrent + Sign(InTarget - InCurrent) * InMaxDelta;
		}

		/// <summary>InT wrapped into 0..InLength (never negative).</summary>
		public static float Repeat(float InT, float InLength)
		{
			return InT - Floor(InT / InLength) * InLength;
		}

		/// <summary>InT bounced back and forth between 0 and InLength.</summary>
		public static float PingPong(float InT, float InLength)
		{
			InT = Repeat(InT, InLength * 2f);
			return InLength - Math.Abs(InT - InLength);
		}

		#endregion
	}
}
