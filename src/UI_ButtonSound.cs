using UnityEngine;

public class UI_ButtonSound : UIButtonSound
{
	// Variables
	public SharedData.EMenuAudio m_audio;

	/// <summary>
	/// Plays the chosen menu sound instead of the base clip, only for the OnClick trigger.
	/// </summary>
	public override void OnClick ()
	{
		// Only play when 'trigger' is onClick
		if(enabled && trigger == Trigger.OnClick)
		{
			SharedData.PlayMenuAudio(m_audio);
		}
	}
}
