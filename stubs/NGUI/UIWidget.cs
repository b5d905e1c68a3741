// Stand-in for NGUI 2.x (UIWidget): the base of labels and sprites, headless: colour, alpha and
// depth are kept for the game and the host to read; nothing is drawn.
using UnityEngine;

/// <summary>
/// Base of every UI element. Nothing is rendered.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	#region Variables
	[SerializeField] private Color	m_color = Color.white;
	#endregion

	#region Properties
	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	/// <summary>
	/// The alpha part of color.
	/// </summary>
	public float alpha
	{
		get { return m_color.a; }
		set
		{
			Color c = m_color;
			c.a = value;
			color = c;
		}
	}
	#endregion

	#region Functions
	/// <summary>
	/// Snaps the widget to whole pixels: its local x and y are rounded.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}
	#endregion
}
