using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the Core are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: the game as the host starts it, over a new save folder, driven by the host's
/// commands; a restart keeps the folder, as a new process of the game would find it.
/// </summary>
public static class TestGame
{
	public static string SaveDir;

	/// <summary>
	/// A new, empty save folder, then the game started in it (the menu is up after it returns).
	/// </summary>
	public static void Start()
	{
		NewSaveFolder();
		Restart();
	}

	/// <summary>
	/// The game started again over the same save folder, after it saved and quit.
	/// </summary>
	public static void Restart()
	{
		Clear();
		HostRuntime.StartServers();
		HostRuntime.Start();
		EngineLoop.Frames(5);
	}

	/// <summary>
	/// Runs host commands, one a line, and returns what they printed.
	/// </summary>
	public static string Run(params string[] InLines)
	{
		string printed = "";
		foreach (string line in InLines)
		{
			printed += HostCommands.Run(line);
		}
		return printed;
	}

	public static void NewSaveFolder()
	{
		SaveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(SaveDir);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
	}

	/// <summary>
	/// Drops every object and the Core, and the static state that a new process starts without.
	/// </summary>
	public static void Clear()
	{
		EngineLoop.Reset();
		Core.DestroyInstance();
		typeof(AnalyticsControl).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}
}
