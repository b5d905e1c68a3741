// Stand-in for NGUI 2.x (UILocalize): puts the localised text of a key into its label.
using UnityEngine;

/// <summary>
/// Writes Localization's text for key into the UILabel on the same object (or, for a sprite,
/// uses it as the sprite name) at start and whenever it is enabled again. The label of a UIInput
/// gets it as the input's default text instead. With an empty key the label's own text is the key.
/// </summary>
public class UILocalize : MonoBehaviour
{
	#region Variables
	public string key;

	private bool m_started = false;
	private bool m_localized = false;
	#endregion

	#region Functions
	void Start()
	{
		m_started = true;
		Localize();
	}

	void OnEnable()
	{
		if (m_started)
		{
			Localize();
		}
	}

	/// <summary>
	/// Looks key up and shows the text now.
	/// </summary>
	public void Localize()
	{
		UIWidget widget = GetComponent<UIWidget>();
		UILabel lbl = widget as UILabel;
		UISprite sprite = widget as UISprite;

		// The first time, a label that already has text and no key keeps its text as the key.
		if (!m_localized && string.IsNullOrEmpty(key) && lbl != null)
		{
			key = lbl.text;
		}

		string val = string.IsNullOrEmpty(key) ? "" : Localization.Localize(key);

		if (lbl != null)
		{
			UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

			if (input != null && input.label == lbl)
			{
				input.defaultText = val;
			}
			else
			{
				lbl.text = val;
			}
		}
		else if (sprite != null)
		{
			sprite.spriteName = val;
			sprite.MakePixelPerfect();
		}
		m_localized = true;
	}
	#endregion
}
