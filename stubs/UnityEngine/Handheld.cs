// Stand-in for UnityEngine (Unity 4 era): Handheld (vibration and the activity indicator), which records its calls.
namespace UnityEngine
{
	/// <summary>
	/// Phone features with nothing to show headless: the calls are counted and remembered.
	/// </summary>
	public static class Handheld
	{
		#region Fields
		private static int m_vibrateCount;
		private static bool m_activityIndicatorShown;
		#endregion

		#region Calls
		public static void Vibrate()
		{
			++m_vibrateCount;
		}

		public static void StartActivityIndicator()
		{
			m_activityIndicatorShown = true;
		}

		public static void StopActivityIndicator()
		{
			m_activityIndicatorShown = false;
		}

		internal static void Reset()
		{
			m_vibrateCount = 0;
			m_activityIndicatorShown = false;
		}
		#endregion
	}
}
