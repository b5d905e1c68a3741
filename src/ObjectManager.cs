using UnityEngine;

/// <summary>
/// Scene-wide registry of references assigned in the Unity inspector; it holds no logic, so any
/// field left unassigned stays null until a caller dereferences it.
/// </summary>
public class ObjectManager : MonoBehaviour {

    //Player GameObject to be set in unity
    public Actor_Player Player;
    //Player Cameras Parent GameObject to be set in unity
	public Actor_Camera_Parent Cameras;

	/// <summary>
	/// Level manager GameObject to be set in unity.
	/// </summary>
	public LevelManager LevelManager;

    //HUD
    public UI_Hud HUD;

    //Menu
    public UI_Menu Menu;
    
    //Toast
    public UI_Toast Toast;

	public UI_TopBar TopBar;

	//Results
	public UI_Results Results;
	
	//Education
	public UI_Education Education;
	
	//Splash
	public UI_Splash Splash;

	/// <summary>
	/// Data holders are plain references here; this class never loads or fills them.
	/// </summary>
	public DataHolder_Shop DataHolderShop;
	public DataHolder_Platform DataHolderPlatform;
	public DataHolder_Tile DataHolderTile;
	public DataHolder_Color DataHolderColor;
	public DataHolder_Pickup DataHolderPickup;
	public DataHolder_Enemy DataHolderEnemy;
	public DataHolder_POI DataHolderPOI;
	public DataHolder_Powerups DataHolderPowerups;
	public DataHolder_Animation DataHolderAnimation;
	public DataHolder_Monkey DataHolderMonkey;
	public DataHolder_Gem DataHolderGem;	
	public DataHolder_Region DataHolderRegion;	
}
