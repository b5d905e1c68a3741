// Stand-in for UnityEngine (Unity 4 era): Time, the game clock that EngineLoop advances one frame at a time.
namespace UnityEngine
{
	/// <summary>
	/// Game time. Each EngineLoop frame lasts EngineLoop.FrameTime of real time, scaled by timeScale for
	/// the game clock.
	/// </summary>
	public static class Time
	{
		#region Fields
		internal static double m_time;
		internal static float m_deltaTime;
		internal static int m_frameCount;
		private static float m_timeScale = 1f;
		#endregion

		#region Properties
		public static float time
		{
			get { return (float)m_time; }
		}

		public static float deltaTime
		{
			get { return m_deltaTime; }
		}

		public static float smoothDeltaTime
		{
			get { return m_deltaTime; }
		}

		public static int frameCount
		{
			get { return m_frameCount; }
		}

		public static float maximumDeltaTime { get; set; }
		#endregion

		#region Engine
		internal static void Reset()
		{
			m_time = 0.0;
			m_deltaTime = 0f;
			m_frameCount = 0;
			m_timeScale = 1f;
			maximumDeltaTime = 0.3333333f;
		}

		/// <summary>
		/// Starts a frame: one more frame, FrameTime of real time, FrameTime * timeScale of game time.
		/// </summary>
		internal static void BeginFrame()
		{
			++m_frameCount;
			m_deltaTime = EngineLoop.FrameTime * m_timeScale;
			m_time += m_deltaTime;
		}
		#endregion
	}
}
