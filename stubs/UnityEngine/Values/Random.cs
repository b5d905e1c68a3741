// Stand-in for UnityEngine (Unity 4 era): the Random static helpers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's global random source over one System.Random. Setting seed restarts the sequence, so
	/// runs can be repeated.
	/// </summary>
	public static class Random
	{
		#region Fields
		private static int m_seed = Environment.TickCount;
		private static System.Random m_random = new System.Random(m_seed);
		#endregion

		#region Properties
		/// <summary>The seed last set; setting it restarts the sequence from that seed.</summary>
		public static int seed
		{
			get { return m_seed; }
			set
			{
				m_seed = value;
				m_random = new System.Random(value);
			}
		}

		/// <summary>A float in 0..1, both ends included.</summary>
		public static float value
		{
			get { return (float)(m_random.Next(0, 16777217) / 16777216.0); }
		}
		#endregion

		#region Methods
		/// <summary>A float from InMin to InMax, both ends included.</summary>
		public static float Range(float InMin, float InMax)
		{
			return InMin + (InMax - InMin) * value;
		}

		/// <summary>An int from InMin up to but not including InMax; InMin when the range is empty.</summary>
		public static int Range(int InMin, int InMax)
		{
			if (InMin == InMax)
			{
				return InMin;
			}
			if (InMin < InMax)
			{
				return (int)(InMin + (long)(m_random.NextDouble() * ((long)InMax - InMin)));
			}
			// Reversed bounds: a value in (InMax, InMin], as Unity gives.
			return (int)(InMin - (long)(m_random.NextDouble() * ((long)InMin - InMax)));
		}
		#endregion
	}
}
