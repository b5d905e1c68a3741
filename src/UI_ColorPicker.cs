using UnityEngine;

/// <summary>
/// One colour swatch in a picker strip, made by UI_Menu from m_prefabColorPicker. A click centres
/// it in its strip, which applies and saves the colour at its index through NGUI_CenterOnChild.
/// </summary>
public class UI_ColorPicker : UI
{
	#region Inspector
	/// <summary>
	/// Swatch colour, set by the menu from the palette.
	/// </summary>
	public Color m_color = Color.white;
	/// <summary>
	/// The strip this swatch belongs to, set by the menu.
	/// </summary>
	public NGUI_CenterOnChild m_centeredObject;
	/// <summary>
	/// Sprite tinted with m_color.
	/// </summary>
	public UISprite m_sprite;
	/// <summary>
	/// Pop played when the swatch becomes the centred one.
	/// </summary>
	public TweenScale m_tweenBlob;
	#endregion

	#region Unity (Heartbeat, etc...)
	public override void Initialize()
	{
		base.Initialize();

		m_sprite.color = m_color;
	}
	#endregion

	#region Public Functions
	/// <summary>
	/// Animates the swatch the strip has just centred.
	/// </summary>
	public void TweenBlob()
	{
		SharedData.PlayTween(m_tweenBlob, true, true);
	}
	#endregion

	#region Buttons
	void OnClick()
	{
		BtnClicked_Color();
	}

	/// <summary>
	/// Centres the strip on this swatch; the strip applies and saves its colour.
	/// </summary>
	public void BtnClicked_Color()
	{
		m_centeredObject.CenterOn(transform, true);
	}
	#endregion
}
