// Stand-in for NGUI 2.x (NGUITools): helpers for activating, adding and finding UI objects, and
// for UI sounds, headless: there is no sound device, so played sounds are recorded.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Static helpers of the UI.
/// </summary>
public static class NGUITools
{
	#region Variables
	/// <summary>
	/// Volume of UI sounds (0 mutes them).
	/// </summary>
	public static float soundVolume = 1f;

	private static List<AudioClip> s_playedSounds = new List<AudioClip>();
	#endregion

	#region Functions
	/// <summary>
	/// Plays a UI sound: recorded when there is a clip and the scaled volume is audible.
	/// </summary>
	public static void PlaySound(AudioClip InClip, float InVolume, float InPitch)
	{
		float volume = InVolume * soundVolume;

		if (InClip != null && volume > 0.01f)
		{
			s_playedSounds.Add(InClip);
		}
	}

	/// <summary>
	/// Activates or deactivates the object (and so its whole tree); null is ignored.
	/// </summary>
	public static void SetActive(GameObject InGo, bool InState)
	{
		if (InGo != null)
		{
			InGo.SetActive(InState);
		}
	}

	/// <summary>
	/// The first component of type T on the object or on one of its parents.
	/// </summary>
	public static T FindInParents<T>(GameObject InGo) where T : Component
	{
		if (InGo == null)
		{
			return null;
		}

		Transform t = InGo.transform;

		while (t != null)
		{
			T comp = t.GetComponent<T>();

			if (comp != null)
			{
				return comp;
			}
			t = t.parent;
		}
		return null;
	}

	/// <summary>
	/// Removes the label colour codes ([rrggbb] and [-]) from a text.
	/// </summary>
	public static string StripSymbols(string InText)
	{
		if (string.IsNullOrEmpty(InText))
		{
			return "";
		}

		StringBuilder result = new StringBuilder(InText.Length);

		for (int i = 0; i < InText.Length; i++)
		{
			char c = InText[i];

			if (c == '[')
			{
				if (i + 2 < InText.Length && InText[i + 1] == '-' && InText[i + 2] == ']')
				{
					i += 2;
					continue;
				}

				if (i + 7 < InText.Length && InText[i + 7] == ']' && IsHex(InText, i + 1, 6))
				{
					i += 7;
					continue;
				}
			}
			result.Append(c);
		}
		return result.ToString();
	}

	private static bool IsHex(string InText, int InStart, int InCount)
	{
		for (int i = InStart; i < InStart + InCount; i++)
		{
			if (!System.Uri.IsHexDigit(InText[i]))
			{
				return false;
			}
		}
		return true;
	}
	#endregion
}
