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

		/// <summary>A point inside the circle of radius 1.</summary>
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = m_random.NextDouble() * Math.PI * 2.0;
				double radius = Math.Sqrt(m_random.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}

		/// <summary>A point inside the sphere of radius 1.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				double radius = Math.Pow(m_random.NextDouble(), 1.0 / 3.0);
				return onUnitSphere * (float)radius;
			}
		}

		/// <summary>A point on the surface of the sphere of radius 1.</summary>
		public static Vector3 onUnitSphere
		{
			get
			{
				double z = m_random.NextDouble() * 2.0 - 1.0;
				double angle = m_random.NextDouble() * Math.PI * 2.0;
				double r = Math.Sqrt(1.0 - z * z);
				return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
			}
		}

		/// <summary>A uniformly random rotation.</summary>
		public static Quaternion rotation
		{
			get
			{
				double u1 = m_random.NextDouble();
				double u2 = m_random.NextDouble() * Math.PI * 2.0;
				double u3 = m_random.NextDouble() * Math.PI * 2.0;
				double a = Math.Sqrt(1.0 - u1);
				double b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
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
