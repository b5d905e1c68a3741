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

	#region Properties
	/// <summary>
	/// Every UI sound played so far, oldest first.
	/// </summary>
	public static List<AudioClip> PlayedSounds { get { return s_playedSounds; } }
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

	public static void PlaySound(AudioClip InClip, float InVolume)
	{
		PlaySound(InClip, InVolume, 1f);
	}

	public static void PlaySound(AudioClip InClip)
	{
		PlaySound(InClip, 1f, 1f);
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
	/// True when the object exists and is active in the hierarchy.
	/// </summary>
	public static bool GetActive(GameObject InGo)
	{
		return InGo != null && InGo.activeInHierarchy;
	}

	/// <summary>
	/// Creates an empty child object at the parent's origin, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject InParent)
	{
		GameObject go = new GameObject();
		Attach(InParent, go);
		return go;
	}

	/// <summary>
	/// Instantiates the prefab as a child of the parent, keeping the prefab's name.
	/// </summary>
	public static GameObject AddChild(GameObject InParent, GameObject InPrefab)
	{
		GameObject go = Object.Instantiate(InPrefab) as GameObject;

		if (go != null)
		{
			go.name = InPrefab.name;
			Attach(InParent, go);
		}
		return go;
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

	private static void Attach(GameObject InParent, GameObject InChild)
	{
		if (InParent == null)
		{
			return;
		}

		Transform t = InChild.transform;
		t.parent = InParent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		InChild.layer = InParent.layer;
	}
	#endregion
}
