using UnityEngine;

/// <summary>
/// Wraps the GameCircle client. Constructing it registers the ready handlers and starts
/// initialization, so create it once or the handlers are added again.
/// </summary>
public class GCManager
{
    private bool m_serverReady;
    private bool m_serviceIsReady;
    public bool ServiceIsReady { get { return m_serviceIsReady; } }

    // -------------------------------------------------
    // Constructor
    // -------------------------------------------------
    public GCManager()
    {
        // init
        Initialize();
    }

    // -------------------------------------------------
    // Init GC
    // -------------------------------------------------
    private void Initialize()
    {
        // Setup app event handlers
        AGSClient.ServiceReadyEvent += serviceReadyHandler;
        AGSClient.ServiceNotReadyEvent += serviceNotReadyHandler;

        // Whether or not to log debug output to the ADB / Xcode log.
        bool enableLogging = false;

        // Whether or not to process callbacks on the game thread.
        bool processCallbackOnGameThread = true;

        // Whether or not to show the game circle login popups.
        bool showPopups = true;

        // Set popup location
        AGSClient.SetPopUpLocation(GameCirclePopupLocation.TOP_CENTER);

        // Initialize the service.
        AGSClient.Init(enableLogging, processCallbackOnGameThread, showPopups);
    }

    // -------------------------------------------------
    // Check GC Service 
    // -------------------------------------------------
    private bool ServiceReady()
    {
        // Check if the GameCircle service is ready
        bool ready = AGSClient.IsServiceReady();

        // The achievement handlers are attached only on the first successful check, so later
        // checks never add duplicate subscriptions.
        if (ready == true && m_serverReady == false)
        {
            // Only required if you need to handle achievement updates and/or notifications
            AGSAchievementsClient.UpdateAchievementSucceededEvent += updateAchievementSucceeded;
            AGSAchievementsClient.UpdateAchievementFailedEvent += updateAchievementFailed;
            m_serverReady = true;
        }

        // This queries the client directly each time and does not read ServiceIsReady, which the
        // ready events set.
        Debug.Log("GC Service Ready: " + ready);
        return ready;
    }

    // -------------------------------------------------
    // Init GC Interface
    // -------------------------------------------------
    public void OpenGameCircle()
    {
        // When the service is not ready the overlay is not shown and nothing is unloaded.
        if (ServiceReady())
        {
            AGSClient.ShowGameCircleOverlay();
            // Shared resources are released only after the overlay has been asked to show.
            SharedData.Unload();
            Debug.Log("Show GameCircle, Unload Resources");
        }
    }

    // -------------------------------------------------
    // Achievement
    // -------------------------------------------------
    public void SubmitAchievement(float InPercentageComplete = 100f, string InAchievementID = "MY_ACHIEVEMENT_ID")
    {
        // When the service is not ready the progress is dropped, not queued, so it has to be
        // submitted again later.
        if (true == ServiceReady()) 
        {
            Debug.Log("SubmitAchievement: " + InAchievementID + " " + InPercentageComplete);
            // With the defaults, a call with no arguments reports 100 percent for the placeholder
            // ID.
            AGSAchievementsClient.UpdateAchievementProgress(InAchievementID, InPercentageComplete);
        }
    }

    // Called when the GameCircle service is reported not ready
    private void serviceNotReadyHandler(string error)
    {
        Debug.Log("Game Circle service is not ready");
        m_serviceIsReady = false;
    }

    // Called when the GameCircle service is ready
    private void serviceReadyHandler()
    {
        Debug.Log("Game Circle service is ready");
        m_serviceIsReady = true;
    }

    // Called when achievement progress is successfully updated with GameCircle
    private void updateAchievementSucceeded(string achievementId)
    {
        Debug.Log("updateAchievementSucceeded: " + achievementId);
    }

    //Called when achievement update failed with GameCircle
    private void updateAchievementFailed(string achievementId, string error)
    {
        Debug.Log("updateAchievementFailed: " + achievementId + " " + error);
    }
}
