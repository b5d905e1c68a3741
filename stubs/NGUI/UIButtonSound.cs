// Stand-in for NGUI 2.x (UIButtonSound): plays a clip on a UI event, headless through
// NGUITools.PlaySound (which records it).
using UnityEngine;

/// <summary>
/// Plays audioClip at volume and pitch on its trigger event while enabled. OnClick is public and
/// virtual so that a game button can play its own sound instead.
/// </summary>
public class UIButtonSound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	#region Variables
	public AudioClip	audioClip;
	public Trigger		trigger = Trigger.OnClick;
	public float		volume = 1f;
	public float		pitch = 1f;
	#endregion

	#region Functions
	void OnPress(bool InIsPressed)
	{
		if (enabled && ((InIsPressed && trigger == Trigger.OnPress) || (!InIsPressed && trigger == Trigger.OnRelease)))
		{
			NGUITools.PlaySound(audioClip, volume, pitch);
		}
	}

	public virtual void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			NGUITools.PlaySound(audioClip, volume, pitch);
		}
	}
	#endregion
}
