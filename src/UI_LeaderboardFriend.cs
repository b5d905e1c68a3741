using UnityEngine;
using System.Collections.Generic;

/* This class controls the leaderboard display for a single friend object. */
public class UI_LeaderboardFriend : UI
{
    /// <summary>
    /// Selects which source BtnClicked and the display read from; LOCAL rows index
    /// StatManager.LocalLeaderboardPlayers by m_actualID, the other two use the stored AJ object.
    /// </summary>
    public enum EPlayerType
    {
        LOCAL = 0,
        AJPLAYER,
        AJBUDDY
    }
    
    //Private Data Members --------------------------------------
    bool m_friendSet = false;
    bool m_edittable = false;
    /// <summary>
    /// Index into LocalLeaderboardPlayers, set only by SetLocal; SaveLeaderboard writes the edited
    /// name back to this slot.
    /// </summary>
    int m_actualID = 0;
    float m_score = 0;
    int m_rank = 0;
    int m_revives = 0;
    int m_gems = 0;
    float m_time = 0;
    
    //Public Data Members --------------------------------------
    public List<UISprite> m_woodFGSprites = new List<UISprite>();
    public List<UILabel> m_leaderboardLabels = new List<UILabel>();
    public UILabel m_labelRank;
    public UILabel m_labelName;
    public UILabel m_labelScore;    
    
    public Color m_initialColor;
    public Color m_editColor;    
    public Color m_activeGameWoodColor;
    public Color m_activeGameWoodColorFG;
    
    public Color m_defaultColor;
    public Color m_defaultGameWoodColor;
    public Color m_defaultGameWoodColorFG;
    public UISprite m_woodBG;
    
    bool m_highlight;
    
    //To help stay under 14char for name edit
    bool m_inputSet;
    /// <summary>
    /// Set when the keyboard is opened so Heartbeat opens it once; cleared again only when an
    /// invalid or empty name is closed, which reopens the keyboard next frame.
    /// </summary>
    bool m_keyboardOpened;
    TouchScreenKeyboard m_keyboard = null;

    public GameObject m_usedRevives;
    public UILabel m_labelRevives;

    //Animal Jam Leaderboard Variables
    public AnimalJamManager.AJPlayer m_ajPlayer;
    public AnimalJamManager.AJBuddy m_ajBuddy;
    
    EPlayerType m_playerType = EPlayerType.LOCAL;
    string m_name = string.Empty;
    
    public bool Edittable
    {
        get { return m_edittable; }
        set { m_edittable = value; }
    }

    //UI event for when you any player are selected.
    public void BtnClicked()
    {
        //If the name label is empty (indicating an unused placeholder)
        //then don't do anything when the object is clicked
        if (m_labelName.text.Length <= 0)
        {
            return;
        }

        //Ignore the click while the on-screen keyboard is shown
        if (!TouchScreenKeyboard.visible)
        {
            // Local rows look the player up by index, so m_actualID must still be valid for the
            // current list.
            if (m_playerType == EPlayerType.LOCAL)
            {
                Core.GameManager.ObjectManager.Results.ShowFriend(Core.StatManager.LocalLeaderboardPlayers[m_actualID]);
            }
            else if (m_playerType == EPlayerType.AJBUDDY)
            {
                // Online rows with no name are empty slots and show nothing.
                if(m_name.Length > 0)
                {
                    Core.GameManager.ObjectManager.Results.ShowFriend(m_ajBuddy);				
                }
            }
            else if (m_playerType == EPlayerType.AJPLAYER)
            {
                if(m_name.Length > 0)
                {
                    Core.GameManager.ObjectManager.Results.ShowFriend(m_ajPlayer);				
                }
            }
        }
    }

    void FormatDisplay()
    {
        m_labelName.text = m_name;
        
        string label_rank = string.Empty;
        string label_score = string.Empty;

        // Zero rank, score, gems or time leaves the label blank, so a reset row shows no numbers.
        if (m_rank > 0)
        {
            label_rank = SharedData.FormatNumber(m_rank);
        }

        //switch on the current game mode.  Returns gems, time, or score
        UI_Menu.EModeType game_mode = Core.GameManager.ObjectManager.Menu.ModeIdx;        
        
        if (game_mode == UI_Menu.EModeType.GEMS)
        {
            if (m_gems > 0)
            {
                label_score = SharedData.FormatNumber(m_gems);
            }
        }
        else if (game_mode == UI_Menu.EModeType.SPEED)
        {
             if (m_time > 0)
             {
                label_score = SharedData.FormatTimeMili(m_time); 
             }
        }
        else
        {
            if (m_score > 0)
            {
                label_score = SharedData.FormatNumber(m_score);
            }
        }        

        m_labelRank.text = label_rank;
        m_labelScore.text = label_score;
        
        //format the revive counts
        m_labelRevives.text = SharedData.FormatNumber(m_revives);        
        // The revive icon is hidden when there are no revives, but the count label is still
        // filled.
        SharedData.SetActiveUI(m_usedRevives, (m_revives>0));
        
        //If the white highlight should be displayed
        if (m_highlight)
        {                      
            // Colors are only written when the background differs, so repeated calls with the
            // highlight on skip the loops.
            if (m_woodBG.color != m_activeGameWoodColor)
            {
                m_woodBG.color = m_activeGameWoodColor;
                
                foreach(UISprite sprite in m_woodFGSprites)
                {
                    sprite.color = m_activeGameWoodColorFG;
                }

                foreach(UILabel label_node in m_leaderboardLabels)
                {
                    label_node.color = m_editColor;
                }
            }
        }
        //Otherwise, revert back to the normal wood color
        else
        {
            if (m_woodBG.color != m_defaultGameWoodColor)
            {
                m_woodBG.color = m_defaultGameWoodColor;                              
            }

            foreach(UISprite sprite in m_woodFGSprites)
            {
                sprite.color = m_defaultGameWoodColorFG;
            }
            
            foreach(UILabel label_node in m_leaderboardLabels)
            {
                label_node.color = m_defaultColor;
            }            
        }
    }
    
    //Called to reset the display if no name exists in the list
    public void ResetPlayer()
    {
        m_name = string.Empty;
        m_score = 0;
        m_revives = 0;
        m_rank = 0;
        m_time = 0;
        m_gems = 0;
        m_edittable = false;

        m_highlight = false;  //no highlight

        FormatDisplay();
    }

    //Called when a friend should be displayed from an AJ buddy list
    public void SetAJ(AnimalJamManager.AJBuddy InAJBuddy)
    {
        m_playerType = EPlayerType.AJBUDDY;
        
        m_ajBuddy = InAJBuddy;
        
        m_name = m_ajBuddy.m_name;
        m_score = m_ajBuddy.m_score;
        m_rank = m_ajBuddy.m_rank;
        m_revives = m_ajBuddy.m_revives;
        
        // Online rows are highlighted when their name matches the signed-in login name, ignoring
        // case.
        m_highlight = IsMyName();
        
        FormatDisplay();
    }

    //Called when a friend should be displayed from an AJ player list
    public void SetAJ(AnimalJamManager.AJPlayer InAJPlayer)
    {
        m_playerType = EPlayerType.AJPLAYER;
        
        m_ajPlayer = InAJPlayer;
        
        m_name = m_ajPlayer.m_name;
        m_score = m_ajPlayer.m_score;
        m_rank = m_ajPlayer.m_rank;
        m_revives = m_ajPlayer.m_revives;
        
        m_highlight = IsMyName();
        
        FormatDisplay();
    }

    //Logic to detect if this is my name to highlight them
    bool IsMyName()
    {
        bool is_equal = false;
        
        // Case is lowered on both sides so "Bob" and "bob" match.
        string my_name = m_name.ToLower();
        string login_name = Core.StatManager.GetAnimalJamLoginName().ToLower();
        
        if(my_name == login_name)
        {
            is_equal = true;
        }
        
        return is_equal;
    }

    //Called when the friend should be displayed
    public void SetLocal(int InID, int InNewScore)
    {
        m_playerType = EPlayerType.LOCAL;

        m_actualID = InID;       
        m_name = Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_name;
        // Rank is one-based: index 0 shows rank 1.
        m_rank = InID + 1;        
        m_score = Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_score;
        m_revives = Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_revives;
        m_gems = Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_gameModeGems;
        m_time = Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_gameModeTime;
        
        // A row is editable and highlighted when its score equals the new score, so several rows
        // with the same score all qualify.
        m_edittable = (InNewScore == m_score);
        m_highlight = (InNewScore == m_score);

        //Names can't be edited from the menu's leaderboard
        if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.MENU)
        {
            m_edittable = false;
        }

        FormatDisplay();        
    }
    
    /// <summary>
    /// Runs every frame; drives the name-entry keyboard for an editable row.
    /// </summary>
    public override void Heartbeat()
    {
        base.Heartbeat();
        
        Actor_Player.EScreenProgress progress = Core.GameManager.ObjectManager.Player.ScreenProgress;
        //Don't fire if we aren't on the LEADERBOARD or there is an unlock animation playing
        if (progress != Actor_Player.EScreenProgress.LEADERBOARD || 
            Core.GameManager.ObjectManager.Results.ShowUnlocks)
        {
            return;
        }
                
        //If the name is eligable to be changed, activate the keyboard for input
        if (m_edittable)
        {                                                
            //Only open the keyboard once
            if (!m_keyboardOpened)
            {
                //First, check the local game's stored name
                //If empty, check the AJ login name
                string default_text = Core.StatManager.GetName();
                // The local stored name wins; the login name is only used when signed in and no
                // local name exists.
                if(Core.AnimalJamManager.IsLoggedIn && default_text.Length <= 0)
                {
                    default_text = Core.StatManager.GetAnimalJamLoginName();
                }
                
                m_keyboard = TouchScreenKeyboard.Open(default_text);
                m_keyboardOpened = true; //flag allows input to be set only once
            }
            
            if (m_keyboard != null)
            {                        
                //The user may not close the keyboard manually
                //So monitor the length of the text and cut off after 13 characters
                if (m_keyboard.text.Length>13)
                {
                    m_keyboard.text = m_keyboard.text.Substring(0,13);
                }
                
                //Display the name locally
                m_labelName.text = m_keyboard.text;
                
                //Only save the text if it is valid and safe
                if (m_keyboard.text.Length>0 && 
                     Core.StatManager.IsSafeName(m_labelName.text) &&
                     Core.StatManager.IsSafeName(m_keyboard.text))
                {                                           
                    //If the user has pressed Done on the keyboard or closed it manually
                    //then its time to destroy it and save their input
                    //A cancel ends it too, but restores the name below
                    if ((m_keyboard.done || !m_keyboard.active) && !m_keyboard.wasCanceled)
                    {
                        SaveLeaderboard();
                        m_keyboard = null;
                        m_edittable = false;
                    }
                    else if (m_keyboard.wasCanceled)
                    {                        
                        //Restore the local name if the user cancels it
                        string default_text = Core.StatManager.GetName();
                        if(Core.AnimalJamManager.IsLoggedIn && default_text.Length <= 0)
                        {
                            default_text = Core.StatManager.GetAnimalJamLoginName();
                        }
                      
                        m_labelName.text = default_text;
                        
                        SaveLeaderboard();
                        m_keyboard = null;
                        m_edittable = false;
                    }
                }
                else if(   m_keyboard.done 
                        || !m_keyboard.active 
                        || m_keyboard.wasCanceled)
                {
                    m_keyboardOpened = false;
                }                    
            }
        }
    }    
    
    /// <summary>
    /// Writes the label text as both the global name and the name of the local row, then persists
    /// the names.
    /// </summary>
    public void SaveLeaderboard()
    {
        //Save the string as the new name
        string new_name = m_labelName.text;
        Core.StatManager.SetName(new_name);
        
        //Save the name in the player instance of the results
        Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_name = new_name;
        Core.StatManager.SaveScoreNames();

        m_edittable = false;
    }    
}
