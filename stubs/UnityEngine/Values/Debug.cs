// Stand-in for UnityEngine (Unity 4 era): the Debug log and drawing helpers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's log. Headless there is no console window: messages go to standard error only when the
	/// GAME_LOG setting is present, and are dropped otherwise, so they never mix with the screen
	/// text the host prints on standard output. Debug drawing does nothing.
	/// </summary>
	public static class Debug
	{
		#region Fields
		/// <summary>Whether the GAME_LOG setting is present (read once, here only).</summary>
		private static readonly bool m_enabled = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_LOG"));
		private static readonly object m_lock = new object();
		#endregion

		#region Logging
		public static void Log(object InMessage)
		{
			Write("Log", InMessage);
		}

		public static void LogWarning(object InMessage)
		{
			Write("Warning", InMessage);
		}

		public static void LogError(object InMessage)
		{
			Write("Error", InMessage);
		}

		public static void LogException(Exception InException)
		{
			Write("Exception", InException);
		}

		private static void Write(string InKind, object InMessage)
		{
			if (!m_enabled)
			{
				return;
			}
			string text = InMessage == null ? "Null" : InMessage.ToString();
			lock (m_lock)
			{
				Console.Error.WriteLine("[" + InKind + "] " + text);
			}
		}
		#endregion
	}
}
