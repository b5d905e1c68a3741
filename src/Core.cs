/*
 * Keeps one lazily created Core that owns the game's managers and exposes them through static
 * properties that forward to that instance, so the first read of any of them creates the Core. The
 * managers are built by Initialize, which runs on the first Heartbeat or LateHeartbeat, or earlier
 * through BeginInitialization; until then the properties for the managers it builds return null.
 * Once initialized, each Heartbeat ticks four managers in a fixed order. DestroyInstance drops the
 * managers and the instance, so the next access starts again with an uninitialized Core.
 */
using UnityEngine;

/**
 * 
 * General Core Functionality for extending game requirements 
 * 
 **/
public class Core
{
	private GameManager m_gameManager;
	/// <summary>
	/// Unlike the other managers, this one is not created by Initialize; it stays null until
	/// something assigns it.
	/// </summary>
	public static GameManager GameManager { get { return Instance.m_gameManager; } set{ Instance.m_gameManager = value;}}
	
	/// <summary>
	/// Returns null both when no game manager is set and when the one that is set is not a T.
	/// </summary>
	public static T GetGameManager<T>() where T : GameManager
	{
		if (GameManager is T)
			return GameManager as T;
		
		return null;
	}
	
	
	private ActorManager m_actorManager;
	public static ActorManager ActorManager { get { return Instance.m_actorManager; } }
	
	private StatManager m_statManager;
	public static StatManager StatManager { get { return Instance.m_statManager; } }
	
	private AnalyticsManager m_analyticsManager;
	public static AnalyticsManager AnalyticsManager { get { return Instance.m_analyticsManager; } }
	
	private AnimalJamManager m_animalJamManager;
	public static AnimalJamManager AnimalJamManager { get { return Instance.m_animalJamManager; } }
	
	private UIManager m_uiManager;
	public static UIManager UIManager { get { return Instance.m_uiManager; } }
	
	private GCManager m_gcManager;
	public static GCManager GCManager { get { return Instance.m_gcManager; } }

	
	private static Core m_instance = null;
	public static Core Instance { get { VerifyCreation(); return m_instance; } }
	
	private bool m_hasBeenInitialized;
	
	public static bool HasBeenFullyInitialized { get { return Instance.m_hasBeenInitialized; } }
	
	public static bool DeveloperMode = false;
	
	public static bool LowQuality = false;
	
	private bool m_genuine = false;
	public bool Genuine
	{
		get {return m_genuine;}
		set {m_genuine = value;}
	}


	public Core ()
	{
		
		if (m_instance != null)
		{
			Debug.LogError("Cannot have two instances of the Core.");
		}
	}
	
	private void Initialize()
	{
		Application.targetFrameRate = 60;
		if (!m_hasBeenInitialized)
		{

			
			LowQuality = true;
			
			if(LowQuality)
				QualitySettings.SetQualityLevel(1);
			else
				QualitySettings.SetQualityLevel(0);
			
			Debug.Log("Quality Level: " + QualitySettings.GetQualityLevel());
			Debug.Log ("********** Low Quality: "+LowQuality+" **********");
			
			MobileConnect.instance.init();

			AnalyticsControl.instance.Init();
			MetricsControl.instance.Init();
	
			m_statManager = new StatManager();
			m_analyticsManager = new AnalyticsManager();
			m_animalJamManager = new AnimalJamManager();
			m_uiManager = new UIManager();
			m_actorManager = new ActorManager();
			m_gcManager = new GCManager();

			// Reads the saved volumes, so StatManager must be constructed before these lines.
			AudioController.SetCategoryVolume("SFX", StatManager.GetAudioSfx());
			AudioController.SetCategoryVolume("Ambience", StatManager.GetAudioSfx());
			AudioController.SetCategoryVolume("Music", StatManager.GetAudioMusic());
		}
		
		// Set outside the check, so a repeat call only sets the frame rate again and never
		// rebuilds the managers.
		m_hasBeenInitialized = true;
	}
	
	public static void VerifyCreation()
	{
		if (m_instance == null)
		{
			m_instance = new Core();
		}
	}
	
	/// <summary>
	/// Uses m_instance directly, so Instance or VerifyCreation must have created the Core first.
	/// </summary>
	public static void BeginInitialization()
	{
		m_instance.Initialize();
	}
	
	public static void DestroyInstance()
	{
		if (m_instance != null)
		{
			m_instance.ReleaseManagers();
			m_instance = null;
		}
	}
	
	
	public static void Heartbeat ()
	{
		Instance.HeartbeatInternal();
	}
	
	/// <summary>
	/// The first call only initializes; the managers start ticking from the next call.
	/// </summary>
	protected void HeartbeatInternal ()
	{
		if (!m_hasBeenInitialized)
		{
			Initialize();
		}
		else
		{
			m_animalJamManager.Heartbeat();
			m_analyticsManager.Heartbeat();
			m_uiManager.Heartbeat();
			m_actorManager.Heartbeat();
		}
	}
	
	public static void LateHeartbeat ()
	{
		Instance.LateHeartbeatInternal();
	}
	
	protected void LateHeartbeatInternal ()
	{
		if (!m_hasBeenInitialized)
		{
			Initialize();
		}
		else
		{
		}
	}
	
	
	public static void OnApplicationQuit ()
	{
		Instance.OnApplicationQuitInternal();
	}
	
	/// <summary>
	/// Needs Initialize to have run, since the stat manager is created there.
	/// </summary>
	protected void OnApplicationQuitInternal ()
	{
		m_statManager.SaveAll();
	}
	
	protected void ReleaseManagers()
	{
		Debug.LogError("ReleaseManagers");
		m_statManager = null;
		m_analyticsManager = null;
		m_animalJamManager = null;
		m_uiManager = null;
		m_actorManager = null;
		m_gcManager = null;
	}
}
