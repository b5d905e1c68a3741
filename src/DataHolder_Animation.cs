using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clip names of the player avatar's Animation, set in the inspector. Every name here must be a
/// clip on the avatar, because Actor_Player sets wrap modes on all of them at start-up.
/// </summary>
public class DataHolder_Animation : MonoBehaviour
{
	#region Gameplay Clips
	public string m_fall = string.Empty;
	public string m_deathFall = string.Empty;
	public string m_hitReact = string.Empty;
	/// <summary>
	/// Normal jumps; one is drawn at random per jump.
	/// </summary>
	public List<string> m_jump = new List<string>();
	public string m_jumpSpring = string.Empty;
	public string m_jumpFan = string.Empty;
	public string m_jumpTrampoline = string.Empty;
	public string m_jumpCannon = string.Empty;
	public string m_jumpRocket = string.Empty;
	public string m_jetpack = string.Empty;
	public string m_reviveIdle = string.Empty;
	public string m_start = string.Empty;
	public string m_startIdle = string.Empty;
	#endregion

	#region Shop Clips
	public string m_shopMoveIn = string.Empty;
	public string m_shopMove = string.Empty;
	public string m_shopMoveOut = string.Empty;
	public List<string> m_shopHead = new List<string>();
	public List<string> m_shopArms = new List<string>();
	public List<string> m_shopBack = new List<string>();
	public List<string> m_shopShoes = new List<string>();
	/// <summary>
	/// Menu idles; must hold at least one clip.
	/// </summary>
	public List<string> m_shopIdles = new List<string>();
	/// <summary>
	/// Reactions to a tap on the avatar in the menu.
	/// </summary>
	public List<string> m_shopTouches = new List<string>();
	#endregion
}
