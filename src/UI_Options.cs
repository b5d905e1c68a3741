/*
 * Options panel that pauses the game while shown, mirrors the saved music and effects volumes into
 * two sliders, and applies the slider values to the audio categories every frame. Values are read
 * from stats on Initialize and OnEnable and written back only on OnDisable, so changes are heard
 * at once but saved when the panel closes. Closing plays the slide tween in reverse while a timer
 * hides the object once it has run. The game is then resumed through the HUD in gameplay, or
 * simply unpaused elsewhere.
 */
using UnityEngine;

public class UI_Options : UI 
{
    // Options
    public TweenPosition        m_tween;
    public UISlider             m_sliderMusic;       
    public UISlider             m_sliderSfx;
    public GameObject           m_loggedIn;
    public GameObject           m_loggedOut;
    public GameObject           m_exitAJJump;
    private bool                m_tutorialEnabled;
    private float                   m_timer;

    public override void Initialize()
    {
        base.Initialize();

        m_sliderMusic.sliderValue = Core.StatManager.GetAudioMusic();
        m_sliderSfx.sliderValue = Core.StatManager.GetAudioSfx();
    }

    public override void OnEnable(){
        base.OnEnable();

        m_tween.Play(true);
        Core.GameManager.SetPaused(true);

        m_sliderMusic.sliderValue = Core.StatManager.GetAudioMusic();
        m_sliderSfx.sliderValue = Core.StatManager.GetAudioSfx();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        Core.StatManager.SetAudioMusic(m_sliderMusic.sliderValue);
        Core.StatManager.SetAudioSfx(m_sliderSfx.sliderValue);
    }

    public override void Heartbeat(){

        base.Heartbeat();

        // Audio
        AudioController.SetCategoryVolume("SFX",m_sliderSfx.sliderValue);
        // Ambience has no slider of its own and follows the effects slider.
        AudioController.SetCategoryVolume("Ambience",m_sliderSfx.sliderValue);
        AudioController.SetCategoryVolume("Music",m_sliderMusic.sliderValue);

        // The countdown is only armed by the back button; with a tween duration of 0.3 the object
        // is deactivated on the first frame at least 0.3 seconds later, after the reverse tween
        // has played.
        if(m_timer > 0.0f){

            m_timer -= Time.deltaTime;
            if(m_timer <= 0.0f){
                SharedData.SetActiveUI(gameObject, false);
            }
        }

        // The exit button is only shown while the local state is gameplay.
        SharedData.SetActiveUI(m_exitAJJump, Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY);


        bool isLoggedIn = Core.AnimalJamManager.IsLoggedIn;
        if(isLoggedIn){
            SharedData.SetActiveUI(m_loggedIn, true);
            SharedData.SetActiveUI(m_loggedOut, false);
        }else{
            SharedData.SetActiveUI(m_loggedIn, false);
            SharedData.SetActiveUI(m_loggedOut, true);
        }
    }

    public void BtnClicked_Tutorial(){

        m_tutorialEnabled = !m_tutorialEnabled;
    }

    public void BtnClicked_OptionsBack(){

        m_timer = m_tween.duration;
        m_tween.Play(false);
        
        if( Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY ){
            Core.GameManager.ObjectManager.HUD.ResumeGameplay();
            
            Debug.Log("Resume Gameplay");
        }
        else{
            Core.GameManager.SetPaused(false);
            
            Debug.Log("SetPaused: False");
        }
    }

}
