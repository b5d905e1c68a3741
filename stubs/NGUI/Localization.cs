// Stand-in for NGUI 2.x (Localization): the key-to-text table of the current language, headless:
// the host fills it (Set); a missing key reads as the key itself.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Text table of the current language. There is one instance: the first in the scene, or else one
/// made on first use (kept across scene loads). Get returns the key itself when the table has no
/// entry for it.
/// </summary>
public class Localization : MonoBehaviour
{
	#region Variables
	private static Localization s_instance;

	private Dictionary<string, string> m_entries = new Dictionary<string, string>();
	#endregion

	#region Properties
	public static Localization instance
	{
		get
		{
			if (s_instance == null)
			{
				Localization[] found = (Localization[])Object.FindObjectsOfType(typeof(Localization));

				if (found != null && found.Length > 0)
				{
					s_instance = found[0];
				}
				else
				{
					GameObject go = new GameObject("_Localization");
					Object.DontDestroyOnLoad(go);
					s_instance = go.AddComponent<Localization>();
				}
			}
			return s_instance;
		}
	}
	#endregion

	#region Functions
	void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (s_instance != this)
		{
			// Only the extra table goes; the object it was put on stays.
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	/// <summary>
	/// The text for InKey in the current language, or InKey itself when there is none.
	/// </summary>
	public string Get(string InKey)
	{
		if (string.IsNullOrEmpty(InKey))
		{
			return "";
		}

		string val;
		return m_entries.TryGetValue(InKey, out val) ? val : InKey;
	}

	/// <summary>
	/// Sets (or replaces) the text of one key.
	/// </summary>
	public void Set(string InKey, string InValue)
	{
		if (!string.IsNullOrEmpty(InKey))
		{
			m_entries[InKey] = (InValue == null) ? "" : InValue;
		}
	}

	/// <summary>
	/// The text for InKey from the instance (the key itself when missing).
	/// </summary>
	public static string Localize(string InKey)
	{
		return instance.Get(InKey);
	}
	#endregion
}
