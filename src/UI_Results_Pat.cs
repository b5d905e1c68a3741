/*
 * Places the menu button when the panel is enabled and drops the main tween's finish callback on
 * disable, so it isn't invoked while hidden.
 */
using UnityEngine;

public class UI_Results_Pat : UI
{
    Vector3 m_buttonPos;
    public TweenPosition    m_mainTween;
    public GameObject       m_buttonMenu;

    public override void OnEnable(){
        base.OnEnable();
        SetHomeButtonPosition();
    }

    public override void OnDisable(){
        base.OnDisable();        
        m_mainTween.callWhenFinished = null;
    }

    public void SetHomeButtonPosition(){
        // m_buttonPos starts at zero, so y and z stay 0; x becomes 0 in the menu state unless it
        // already holds -97, and -97 otherwise.
        if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.MENU && m_buttonPos.x != -97){
            m_buttonPos.x = 0f;
            m_buttonMenu.transform.localPosition = m_buttonPos;
        }
        else{
            m_buttonPos.x = -97f;
            m_buttonMenu.transform.localPosition = m_buttonPos;
        }
    }
}
