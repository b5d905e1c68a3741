// Stand-in for UnityEngine (Unity 4 era): Handheld (vibration and the activity indicator), with nothing
// to do headless.
namespace UnityEngine
{
	/// <summary>
	/// Phone features with nothing to show headless: the calls do nothing.
	/// </summary>
	public static class Handheld
	{
		#region Calls
		public static void Vibrate()
		{
		}

		public static void StartActivityIndicator()
		{
		}

		public static void StopActivityIndicator()
		{
		}
		#endregion
	}
}
