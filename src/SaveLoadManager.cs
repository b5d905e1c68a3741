using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Plain text files of lines in the save folder (Application.persistentDataPath), used for caches
/// such as the offline analytics queue and the unsent metrics sessions.
/// </summary>
public static class SaveLoadManager
{
	#region Properties
	/// <summary>
	/// The save folder with a trailing separator, so a file name can be appended to it.
	/// </summary>
	public static string BasePath
	{
		get { return Application.persistentDataPath + Path.DirectorySeparatorChar; }
	}
	#endregion

	#region Functions
	/// <summary>
	/// The non-empty lines of the file (none when there is no file). With InDeleteAfterRead the
	/// file is removed once read, so its lines are handed out only once.
	/// </summary>
	public static List<string> ReadFile(string InPath, bool InDeleteAfterRead)
	{
		List<string> lines = new List<string>();
		if (File.Exists(InPath))
		{
			lines.AddRange(File.ReadAllLines(InPath, Encoding.UTF8));
			lines.RemoveAll(string.IsNullOrEmpty);
			if (InDeleteAfterRead)
			{
				File.Delete(InPath);
			}
		}
		return lines;
	}

	/// <summary>
	/// Writes InLines to the file, one a line, creating the folder if needed. With InOverwrite the
	/// file is replaced, else the lines are added after what it holds. Empty lines are left out
	/// unless InKeepEmptyLines.
	/// </summary>
	public static void SaveData(string InPath, string[] InLines, bool InOverwrite, bool InKeepEmptyLines)
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < InLines.Length; i++)
		{
			if (InKeepEmptyLines || !string.IsNullOrEmpty(InLines[i]))
			{
				text.Append(InLines[i]).Append('\n');
			}
		}

		Directory.CreateDirectory(Path.GetDirectoryName(InPath));
		if (InOverwrite)
		{
			File.WriteAllText(InPath, text.ToString());
		}
		else
		{
			File.AppendAllText(InPath, text.ToString());
		}
	}
	#endregion
}
