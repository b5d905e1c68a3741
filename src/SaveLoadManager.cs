using System;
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
	/// The save folder, ending with a directory separator, so a file name can be appended to it.
	/// </summary>
	public static string BasePath
	{
		get
		{
			string path = Application.persistentDataPath;
			if (string.IsNullOrEmpty(path))
			{
				path = ".";
			}

			if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()) && !path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				path += Path.DirectorySeparatorChar;
			}

			return path;
		}
	}
	#endregion

	#region Functions
	/// <summary>
	/// Returns the non-empty lines of the file, or an empty list when there is no such file.
	/// With InDeleteAfterRead the file is removed once read, so its lines are handed out only once
	/// (the caller now holds them and writes them back itself if it has to keep them).
	/// </summary>
	public static List<string> ReadFile(string InPath, bool InDeleteAfterRead)
	{
		List<string> lines = new List<string>();

		if (string.IsNullOrEmpty(InPath) || !File.Exists(InPath))
		{
			return lines;
		}

		try
		{
			string[] fileLines = File.ReadAllLines(InPath, Encoding.UTF8);
			for (int i = 0; i < fileLines.Length; i++)
			{
				if (fileLines[i].Length > 0)
				{
					lines.Add(fileLines[i]);
				}
			}

			if (InDeleteAfterRead)
			{
				File.Delete(InPath);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("SaveLoadManager: cannot read " + InPath + ": " + e.Message);
		}

		return lines;
	}

	/// <summary>
	/// Writes InLines to the file, one a line, creating the folder if needed. With InOverwrite the
	/// file is replaced; without it the lines are added after what the file already holds, so
	/// several saves before the next read lose nothing. Empty lines are left out unless
	/// InKeepEmptyLines.
	/// </summary>
	public static void SaveData(string InPath, string[] InLines, bool InOverwrite, bool InKeepEmptyLines)
	{
		if (string.IsNullOrEmpty(InPath))
		{
			return;
		}

		StringBuilder text = new StringBuilder();
		if (InLines != null)
		{
			for (int i = 0; i < InLines.Length; i++)
			{
				string line = InLines[i] != null ? InLines[i] : string.Empty;
				if (line.Length == 0 && !InKeepEmptyLines)
				{
					continue;
				}
				text.Append(line);
				text.Append('\n');
			}
		}

		try
		{
			string folder = Path.GetDirectoryName(InPath);
			if (!string.IsNullOrEmpty(folder))
			{
				Directory.CreateDirectory(folder);
			}

			if (InOverwrite)
			{
				File.WriteAllText(InPath, text.ToString(), new UTF8Encoding(false));
			}
			else
			{
				File.AppendAllText(InPath, text.ToString(), new UTF8Encoding(false));
			}
		}
		catch (Exception e)
		{
			Debug.LogError("SaveLoadManager: cannot write " + InPath + ": " + e.Message);
		}
	}
	#endregion
}
