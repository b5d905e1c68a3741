/*
 * Keeps int, float and string values in a dictionary that is loaded from a text file on first use
 * and written back by Save; unlike Unity, which keeps PlayerPrefs in a platform store such as the
 * Windows registry or a macOS plist, this stub writes them as tab-separated lines to a file in
 * Application.persistentDataPath.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Int, float and string values by key. They live in memory and are written to "PlayerPrefs.txt" in
	/// the save folder on Save (and when the app pauses or quits), one "type key value" line each, tab
	/// separated, with backslash escapes.
	/// </summary>
	public static class PlayerPrefs
	{
		#region Fields
		private const string FileName = "PlayerPrefs.txt";
		private static Dictionary<string, object> m_values;
		#endregion

		#region Values
		public static void SetInt(string InKey, int InValue)
		{
			Values()[InKey] = InValue;
		}

		public static int GetInt(string InKey, int InDefault)
		{
			object value;
			return Values().TryGetValue(InKey, out value) && value is int ? (int)value : InDefault;
		}

		public static int GetInt(string InKey)
		{
			return GetInt(InKey, 0);
		}

		public static void SetFloat(string InKey, float InValue)
		{
			Values()[InKey] = InValue;
		}

		public static float GetFloat(string InKey, float InDefault)
		{
			object value;
			return Values().TryGetValue(InKey, out value) && value is float ? (float)value : InDefault;
		}

		public static float GetFloat(string InKey)
		{
			return GetFloat(InKey, 0f);
		}

		public static void SetString(string InKey, string InValue)
		{
			Values()[InKey] = InValue ?? "";
		}

		public static string GetString(string InKey, string InDefault)
		{
			object value;
			return Values().TryGetValue(InKey, out value) && value is string ? (string)value : InDefault;
		}

		public static string GetString(string InKey)
		{
			return GetString(InKey, "");
		}

		public static bool HasKey(string InKey)
		{
			return Values().ContainsKey(InKey);
		}

		public static void DeleteAll()
		{
			Values().Clear();
		}
		#endregion

		#region File
		/// <summary>
		/// Writes every value to the file in the save folder.
		/// </summary>
		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values())
			{
				string type;
				string value;
				if (pair.Value is int)
				{
					type = "i";
					value = ((int)pair.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (pair.Value is float)
				{
					type = "f";
					value = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "s";
					value = (string)pair.Value;
				}
				text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string path = Path.Combine(Application.persistentDataPath, FileName);
			string temp = path + ".tmp";
			File.WriteAllText(temp, text.ToString(), Encoding.UTF8);
			File.Move(temp, path, true);
		}

		/// <summary>
		/// Drops what is in memory and reads the file again (EngineLoop.Reset).
		/// </summary>
		internal static void Reload()
		{
			m_values = null;
		}

		private static Dictionary<string, object> Values()
		{
			if (m_values == null)
			{
				m_values = Load();
			}
			return m_values;
		}

		private static Dictionary<string, object> Load()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			string path = Path.Combine(Application.persistentDataPath, FileName);
			if (!File.Exists(path))
			{
				return values;
			}
			string[] lines = File.ReadAllText(path, Encoding.UTF8).Split('\n');
			for (int i = 0; i < lines.Length; ++i)
			{
				string[] parts = lines[i].Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if (parts[0] == "i")
				{
					int number;
					if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
					{
						values[key] = number;
					}
				}
				else if (parts[0] == "f")
				{
					float number;
					if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					{
						values[key] = number;
					}
				}
				else if (parts[0] == "s")
				{
					values[key] = value;
				}
			}
			return values;
		}

		private static string Escape(string InText)
		{
			return InText.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string InText)
		{
			StringBuilder result = new StringBuilder(InText.Length);
			for (int i = 0; i < InText.Length; ++i)
			{
				char c = InText[i];
				if (c == '\\' && i + 1 < InText.Length)
				{
					char next = InText[++i];
					result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
				}
				else
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}
		#endregion
	}
}
