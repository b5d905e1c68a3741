// Stand-in for UnityEngine (Unity 4 era): the engine's enums and small constant classes, with Unity's numbers.

namespace UnityEngine
{
	/// <summary>Keyboard keys and buttons (the subset the game and the host use; Unity's values).</summary>
	public enum KeyCode
	{
		Escape = 27
	}

	/// <summary>The platform the player runs on (Unity 4 values).</summary>
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	/// <summary>Phase of a touch during a frame.</summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	/// <summary>Kind of network the device can reach.</summary>
	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	/// <summary>Values for Screen.sleepTimeout.</summary>
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>What an animation does at the end of its clip.</summary>
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	/// <summary>Coordinate space for Transform.Rotate / Translate.</summary>
	public enum Space
	{
		World = 0,
		Self = 1
	}

	/// <summary>Which animations Animation.Play stops.</summary>
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	/// <summary>When a queued animation starts.</summary>
	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	/// <summary>Screen orientation of the device's display.</summary>
	public enum ScreenOrientation
	{
		Portrait = 1
	}

	/// <summary>Layout of the on-screen keyboard.</summary>
	public enum TouchScreenKeyboardType
	{
		Default = 0
	}
}
