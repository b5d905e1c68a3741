// Stand-in for NGUI 2.x (UILabel): a text widget, headless: the text is kept, nothing is drawn.
using UnityEngine;

/// <summary>
/// Text widget. text is what the game wrote; processedText is what a person would see (colour
/// codes removed when supportEncoding is on, stars when password is on).
/// </summary>
public class UILabel : UIWidget
{
	#region Variables
	/// <summary>
	/// Whether [rrggbb] colour codes and [-] in the text are read as codes rather than shown.
	/// </summary>
	public bool supportEncoding = true;
	/// <summary>
	/// Shows one star per character instead of the text (set by a password UIInput).
	/// </summary>
	public bool password = false;

	[SerializeField] private string m_text = "";
	#endregion

	#region Properties
	public string text
	{
		get { return m_text; }
		set { m_text = (value == null) ? "" : value; }
	}

	/// <summary>
	/// The text as it would be shown on screen.
	/// </summary>
	public string processedText
	{
		get
		{
			if (password)
			{
				return new string('*', m_text.Length);
			}
			return supportEncoding ? NGUITools.StripSymbols(m_text) : m_text;
		}
	}
	#endregion
}
