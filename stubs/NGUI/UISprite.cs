// Stand-in for NGUI 2.x (UISprite): an atlas sprite widget, headless: the sprite name is kept.
using UnityEngine;

/// <summary>
/// Sprite widget. There is no atlas, so spriteName is only recorded and MakePixelPerfect cannot
/// size the sprite: it keeps the scale and only snaps the position.
/// </summary>
public class UISprite : UIWidget
{
	#region Variables
	[SerializeField] private string m_spriteName = "";
	#endregion

	#region Properties
	public string spriteName
	{
		get { return m_spriteName; }
		set { m_spriteName = (value == null) ? "" : value; }
	}
	#endregion
}
