using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the Core are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: a fresh engine over an empty save folder, and restarts that keep the folder, as a
/// new process of the game would find it.
/// </summary>
public static class TestGame
{
	public static string SaveDir;

	/// <summary>
	/// A new, empty save folder, then a restart.
	/// </summary>
	public static void Fresh()
	{
		SaveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(SaveDir);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
		Restart();
	}

	/// <summary>
	/// Drops every object and the Core, and the static state that a new process starts without.
	/// </summary>
	public static void Restart()
	{
		EngineLoop.Reset();
		Core.DestroyInstance();
		typeof(AnalyticsControl).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}
}
