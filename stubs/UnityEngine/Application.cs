// Stand-in for UnityEngine (Unity 4 era): Application (platform, level loading, quitting, paths, network state,
// licence check), QualitySettings and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// The running player: an Android device that is never a genuine (licence-checked) copy. The save
	/// folder comes from GAME_SAVE_DIR and the network state from GAME_OFFLINE.
	/// </summary>
	public static class Application
	{
		#region Fields
		private static string m_loadedLevelName = "";
		private static readonly List<string> m_levelNames = new List<string>();
		private static NetworkReachability m_reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		private static string m_saveFolder;
		#endregion

		#region Platform
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static int targetFrameRate { get; set; }

		public static bool runInBackground { get; set; }

		/// <summary>
		/// Never true: this copy does not pass a licence check.
		/// </summary>
		public static bool genuine
		{
			get { return false; }
		}

		public static bool genuineCheckAvailable
		{
			get { return true; }
		}
		#endregion

		#region Levels
		public static string loadedLevelName
		{
			get { return m_loadedLevelName; }
		}

		/// <summary>
		/// Loads the level at the end of the current frame.
		/// </summary>
		public static void LoadLevel(string InName)
		{
			EngineLoop.RequestLoad(InName, null);
		}

		/// <summary>
		/// Loads the level at the end of the current frame; the operation is done after the load.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string InName)
		{
			AsyncOperation operation = new AsyncOperation();
			EngineLoop.RequestLoad(InName, operation);
			return operation;
		}

		internal static void SetLoadedLevel(string InName)
		{
			m_loadedLevelName = InName ?? "";
			if (!m_levelNames.Contains(m_loadedLevelName))
			{
				m_levelNames.Add(m_loadedLevelName);
			}
		}

		public static void Quit()
		{
			EngineLoop.RequestQuit();
		}
		#endregion

		#region Paths
		/// <summary>
		/// The save folder: GAME_SAVE_DIR, or "save" under the current directory; created on first use.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (m_saveFolder == null)
				{
					string folder = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
					if (string.IsNullOrEmpty(folder))
					{
						folder = "save";
					}
					m_saveFolder = Path.GetFullPath(folder);
				}
				Directory.CreateDirectory(m_saveFolder);
				return m_saveFolder;
			}
		}
		#endregion

		#region Network and links
		public static NetworkReachability internetReachability
		{
			get { return m_reachability; }
		}

		/// <summary>
		/// The host's network switch.
		/// </summary>
		public static void SetInternetReachable(bool InReachable)
		{
			m_reachability = InReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		}
		#endregion

		#region Engine
		/// <summary>
		/// Fresh start: no level, the save folder and the network state read again (GAME_OFFLINE "1" or
		/// "true" = not reachable).
		/// </summary>
		internal static void Reset()
		{
			m_loadedLevelName = "";
			m_levelNames.Clear();
			m_saveFolder = null;
			targetFrameRate = -1;
			runInBackground = false;
			string offline = Environment.GetEnvironmentVariable("GAME_OFFLINE");
			bool isOffline = offline != null && (offline.Trim() == "1" || offline.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
			SetInternetReachable(!isOffline);
		}
		#endregion
	}

	/// <summary>
	/// Unity's six quality levels; the current one is only remembered.
	/// </summary>
	public static class QualitySettings
	{
		#region Fields
		private static readonly string[] m_names = new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		private static int m_level = 3;
		#endregion

		#region Levels
		public static int GetQualityLevel()
		{
			return m_level;
		}

		public static void SetQualityLevel(int InIndex)
		{
			m_level = Mathf.Clamp(InIndex, 0, m_names.Length - 1);
		}

		internal static void Reset()
		{
			m_level = 3;
		}
		#endregion
	}

	/// <summary>
	/// Facts about the device. The unique identifier is made once and kept in a file in the save folder.
	/// </summary>
	public static class SystemInfo
	{
		#region Properties
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "device_id.txt");
				if (File.Exists(path))
				{
					string id = File.ReadAllText(path).Trim();
					if (id.Length > 0)
					{
						return id;
					}
				}
				string created = Guid.NewGuid().ToString("N");
				File.WriteAllText(path, created);
				return created;
			}
		}
		#endregion
	}
}
