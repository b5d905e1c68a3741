// Stand-in for UnityEngine (Unity 4 era): Screen, the size and settings of a portrait phone display.
namespace UnityEngine
{
	/// <summary>
	/// A 640 x 960 portrait display unless the host sets another resolution.
	/// </summary>
	public static class Screen
	{
		#region Fields
		private static int m_width = 640;
		private static int m_height = 960;
		#endregion

		#region Properties
		public static int width
		{
			get { return m_width; }
		}

		public static int height
		{
			get { return m_height; }
		}

		public static int sleepTimeout { get; set; }

		public static ScreenOrientation orientation { get; set; }

		public static bool fullScreen { get; set; }
		#endregion

		#region Engine
		internal static void Reset()
		{
			m_width = 640;
			m_height = 960;
			sleepTimeout = SleepTimeout.SystemSetting;
			orientation = ScreenOrientation.Portrait;
			fullScreen = true;
		}
		#endregion
	}
}
