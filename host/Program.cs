// The start: plays Unity's part. It starts the stand-in servers, builds the "Game" scene, runs
// frames and reads the commands of a person or the device from standard input, one a line.
using System;
using UnityEngine;

/// <summary>
/// What the engine's player does around the scene: the servers on this machine, the scene builder
/// registered with the engine loop, and the first load of the "Game" scene. The tests use the same
/// pieces (Boot, then HostCommands.Run).
/// </summary>
public static class HostRuntime
{
	#region Variables
	private static global::GameServer.AccountServer m_gameServer;
	private static global::AnalyticsServer.AnalyticsReceiver m_analyticsServer;
	#endregion

	#region Properties
	/// <summary>
	/// The game server stand-in this process started, or null (another address was named).
	/// </summary>
	public static global::GameServer.AccountServer RunningGameServer
	{
		get { return m_gameServer; }
	}

	/// <summary>
	/// The analytics server stand-in this process started, or null (another address was named).
	/// </summary>
	public static global::AnalyticsServer.AnalyticsReceiver RunningAnalyticsServer
	{
		get { return m_analyticsServer; }
	}
	#endregion

	#region Servers
	/// <summary>
	/// Starts the game server and the analytics server on 127.0.0.1 at their default addresses,
	/// each unless its setting names another address (someone else serves it then).
	/// </summary>
	public static void StartServers()
	{
		if (m_gameServer == null && MobileConnect.ServerAddress == MobileConnect.DEFAULT_SERVER)
		{
			m_gameServer = new global::GameServer.AccountServer();
			try
			{
				m_gameServer.Start(MobileConnect.ServerAddress);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("host: game server not started: " + e.Message);
				m_gameServer = null;
			}
		}

		// AnalyticsControl reads the address; the setting here only tells if another server serves it.
		if (m_analyticsServer == null && Environment.GetEnvironmentVariable("ANALYTICS_SERVER") == null)
		{
			m_analyticsServer = new global::AnalyticsServer.AnalyticsReceiver();
			try
			{
				m_analyticsServer.Start(global::AnalyticsServer.AnalyticsReceiver.DEFAULT_PORT);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("host: analytics server not started: " + e.Message);
				m_analyticsServer = null;
			}
		}
	}

	public static void StopServers()
	{
		if (m_gameServer != null)
		{
			m_gameServer.Stop();
			m_gameServer = null;
		}
		if (m_analyticsServer != null)
		{
			m_analyticsServer.Stop();
			m_analyticsServer = null;
		}
	}
	#endregion

	#region Scene
	/// <summary>
	/// Starts the app afresh: a new engine (EngineLoop.Reset: no objects, time 0, saved prefs
	/// reloaded) and no Core yet, then Start.
	/// </summary>
	public static void Boot()
	{
		EngineLoop.Reset();
		Core.DestroyInstance();
		Start();
	}

	/// <summary>
	/// Registers the scene builder and loads the "Game" scene like the player's first scene: one
	/// empty frame, at whose end the load happens (the scene's scripts then wake).
	/// </summary>
	public static void Start()
	{
		HostCommands.Reset();
		EngineLoop.SceneBuilder = GameScene.BuildScene;
		Application.LoadLevel(GameScene.SceneName);
		EngineLoop.Frame();
	}
	#endregion
}

/// <summary>
/// `dotnet run --project host`: starts the servers and the game, then runs one command a line
/// from standard input and prints what it answers. Ends on `quit`, when the game quits (Escape),
/// or at the end of the input (after the game saved through OnApplicationQuit).
/// </summary>
public static class Program
{
	public static int Main(string[] InArgs)
	{
		HostRuntime.StartServers();
		HostRuntime.Boot();

		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string output = HostCommands.Run(line);
			if (output.Length > 0)
			{
				Console.Write(output);
			}
		}

		if (!EngineLoop.QuitRequested)
		{
			EngineLoop.ApplicationQuit();
		}

		// The quit's analytics batches go out asynchronously: a moment for them to arrive.
		System.Threading.Thread.Sleep(500);
		HostRuntime.StopServers();
		return 0;
	}
}
