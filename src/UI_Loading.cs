using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fades in, loads StatManager.Scene, then fades out and destroys itself; kept across the scene
/// load so the fade-out can finish.
/// </summary>
public class UI_Loading : MonoBehaviour
{
    //Private Data Members --------------------------------------    
    bool m_loading = false;
    AsyncOperation m_async = null;
    
    //Public Data Members --------------------------------------
    public List<UITweener> m_tweens;
    
    void Start()
    {
        // Without this the screen would be destroyed by the very load it covers.
        DontDestroyOnLoad(this);
        TweenIn();
    }

    void Update()
    {
        // m_loading makes the fade-out start only once after the load completes.
        if (m_async != null && m_async.isDone && m_loading)
        {
            TweenOut();
            m_loading = false;
        }
    }

    void LoadLevel()
    {
        m_loading = true;
        m_async = Application.LoadLevelAsync(Core.StatManager.Scene);
    }

    //After the tweening is done, load the level asynchronously
    public void TweenInComplete()
    {
        LoadLevel();
    }

    //After the tweening is done, destroy ourself
    public void TweenOutComplete()
    {
        Handheld.StopActivityIndicator();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Runs a zero-change 1 to 1 alpha tween for one second so the load starts only after its
    /// finished callback fires.
    /// </summary>
    public void TweenIn()
    {
        Handheld.StartActivityIndicator();
        
        //Set in values
        SetAlphas(m_tweens, 1.0f, 1.0f, 1.0f);

        //Flag tweens to go in forwards
        SetTweenPlays(m_tweens, true);
        //On the in tween, the TweenInComplete is called, loading the level
        m_tweens[0].eventReceiver = this.gameObject;
        // Only the first tween reports completion, so m_tweens must hold at least one entry.
        m_tweens[0].callWhenFinished = "TweenInComplete";
    }

    public void TweenOut()
    {
        //Set out values
        SetAlphas(m_tweens, 1.0f, 0.0f, 0.5f);
        //Flag tweens to go in forwards
        SetTweenPlays(m_tweens, true);
        //On the out tween, the TweenOutComplete is called, deleting the loading screen
        m_tweens[0].eventReceiver = this.gameObject;
        m_tweens[0].callWhenFinished = "TweenOutComplete";
    }


    public void SetTweenPlays(List<UITweener> InTweens, bool InForward)
    {
        foreach (UITweener current_tween in InTweens)
        {
            SetPlay(current_tween, InForward);
        }
    }


    public void SetAlphas(List<UITweener> InTweens, float InFrom, float InTo, float InDuration)
    {
        // Every element of the list is treated as a TweenAlpha.
        foreach (TweenAlpha current_tween in InTweens)
        {
            SetAlpha(current_tween, InFrom, InTo, InDuration);
        }
    }

    private void SetPlay(UITweener InTween, bool InForward)
    {
        UITweener[] temp_tweens = InTween.gameObject.GetComponents<UITweener>();
        for (int i = 0; i < temp_tweens.Length; i++)
        {
            // Resetting first makes each tween start again from its from value.
            temp_tweens[i].Reset();
            temp_tweens[i].Play(InForward);
        }
    }

    private void SetAlpha(TweenAlpha InTween, float InFrom, float InTo, float InDuration)
    {
        TweenAlpha[] temp_tweens = InTween.gameObject.GetComponents<TweenAlpha>();
        for (int i = 0; i < temp_tweens.Length; i++)
        {
            temp_tweens[i].from = InFrom;
            temp_tweens[i].to = InTo;
            temp_tweens[i].duration = InDuration;
        }
    }
}
