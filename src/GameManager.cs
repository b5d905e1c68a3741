/*
 * Registers itself with Core when the scene wakes, then drives Core's per-frame heartbeat, freezes
 * or restores animation speeds on pause, and captures screenshots through a coroutine. Awake sets
 * up platform flags, Core initialization and audio volumes; Update and LateUpdate then call into
 * Core every frame. OnApplicationPause routes through AppPausing, which chooses between SetPaused
 * and the HUD's resume path. Screenshot subscribes to the save event for the duration of one save
 * and clears TakingPicture when done.
 */
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public ObjectManager ObjectManager;

    private bool m_paused;
    private bool m_isIOS;
    private bool m_isAndroid;

    public bool TakingPicture;
    
    private bool m_awakeCalled = false;

    public bool IsIOS { get { return m_isIOS; } }
    public bool IsAndroid { get { return m_isAndroid; } }

    public void SetPaused(bool InPaused)
    {
        m_paused = InPaused;

        // Without an ObjectManager, Player and AnimComponent, only the m_paused flag changes and
        // no animation is touched.
        if (Core.GameManager.ObjectManager != null && Core.GameManager.ObjectManager.Player != null && Core.GameManager.ObjectManager.Player.AnimComponent != null)
        {
            foreach (AnimationState animState in Core.GameManager.ObjectManager.Player.AnimComponent)
            {
                if (InPaused)
                {
                    animState.speed = 0f;
                }
                else
                {
                    animState.speed = 1f;
                }
            }
            // The scene-wide freeze or restore of every Animation applies only while the player is
            // in gameplay; outside it, only the player's own states are changed.
            if (Core.GameManager.ObjectManager.Player.InGamePlay)
            {
                if (InPaused == true)
                {
                    // Update all Animations in Scene
                    Animation[] animations = FindObjectsOfType(typeof(Animation)) as Animation[];
                    for (int i = 0; i < animations.Length; ++i )
                    {
                        foreach (AnimationState animState in animations[i])
                        {
                            animState.speed = 0f;
                        }
                    }
                }
                else
                {
                    // Update all Animations in Scene
                    Animation[] animations = FindObjectsOfType(typeof(Animation)) as Animation[];
                    for (int i = 0; i < animations.Length; ++i)
                    {
                        foreach (AnimationState animState in animations[i])
                        {
                            animState.speed = 1f;
                        }
                    }
                }
            }
        }
    }

    public bool GetPaused()
    {
        return m_paused;
    }

    public virtual void Awake()
    {
        // Both flags are true in the editor, so editor runs take both the iOS and the Android
        // paths.
        m_isIOS = Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor;
        m_isAndroid = Application.platform == RuntimePlatform.Android || Application.isEditor;

        Core.VerifyCreation();
        Core.GameManager = this;
        // NeverSleep stops the device screen from dimming or locking while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Debug.Log("Game Manager Initialized in " + Application.loadedLevelName);
        Core.BeginInitialization();

        SharedData.SetLoadComplete();

        AudioController.SetCategoryVolume("SFX", Core.StatManager.GetAudioSfx());
        AudioController.SetCategoryVolume("Ambience", Core.StatManager.GetAudioSfx());
        AudioController.SetCategoryVolume("Music", Core.StatManager.GetAudioMusic());
    }

    public virtual void Update()
    {
        Core.Heartbeat();
    }

    public virtual void LateUpdate()
    {

        // In Unity the Android back button arrives as Escape, so back quits the app whether or not
        // the game is paused.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // Update always calls Heartbeat, but LateHeartbeat is skipped while paused.
        if (!m_paused)
        {
            Core.LateHeartbeat();
        }
    }

    public virtual void OnApplicationPause(bool InPaused)
    {
        AppPausing(InPaused);
    }

    private void AppPausing(bool InPaused)
    {
        // On resume, an open options or login popup turns the resume into a pause, so play stays
        // frozen behind the popup.
        if (!InPaused && Core.HasBeenFullyInitialized && Core.GameManager.ObjectManager.TopBar != null)
        {
            if (Core.GameManager.ObjectManager.TopBar.m_options.activeInHierarchy || Core.GameManager.ObjectManager.TopBar.m_popupLogin.activeInHierarchy)
            {
                InPaused = true;
            }
        }

        // In GAMEPLAY, resuming is passed to the HUD instead of unpausing directly; in other
        // states SetPaused(false) restores animation speeds.
        if (InPaused)
        {
            SetPaused(InPaused);
        }
        else if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY)
        {
            Core.GameManager.ObjectManager.HUD.ResumeGameplay();
        }
        else
        {
            Core.GameManager.SetPaused(InPaused);
        }
    }

    public virtual void OnApplicationQuit()
    {
        Core.OnApplicationQuit();
    }

    public IEnumerator Screenshot()
    {
        // Play is ignored while the picture is being taken.
        TakingPicture = true;
        // Subscribed only for this save and removed after it, so repeated screenshots don't stack
        // handlers and show the message more than once.
        ScreenshotManager.ScreenshotFinishedSaving += ScreenshotFinishedSaving;
        Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.PORTRAIT, "take");

        string imageName = "AJJump.png";

        string albumName = "Animal Jam";

        // Camera Flash
        SharedData.PlayAudio("Camera Flash");
        // Half a second passes between the flash sound and the save.
        yield return new WaitForSeconds(0.5f);

        // Set state
        ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.PHOTO;

        // Save
        yield return StartCoroutine(ScreenshotManager.Save(imageName, albumName, false));

        ScreenshotManager.ScreenshotFinishedSaving -= ScreenshotFinishedSaving;
        TakingPicture = false;
    }

    public void ScreenshotFinishedSaving()
    {
        // The confirmation reuses the top bar's error popup to show a success message.
        Core.GameManager.ObjectManager.TopBar.Error("Photo saved to album.", "Photo Saved");
    }
}
