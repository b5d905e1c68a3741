// Stand-in for NGUI 2.x (UIWidget): the base of labels and sprites, headless: colour, alpha and
// depth are kept for the game and the host to read; nothing is drawn.
using UnityEngine;

/// <summary>
/// Base of every UI element. Nothing is rendered: MarkAsChanged only records that the widget would
/// need rebuilding, and UIPanel.Refresh clears that record again.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	#region Variables
	[SerializeField] private Color	m_color = Color.white;
	private bool	m_changed = true;
	#endregion

	#region Properties
	/// <summary>
	/// Tint of the widget. Setting a different colour marks the widget as changed.
	/// </summary>
	public Color color
	{
		get { return m_color; }
		set
		{
			if (m_color != value)
			{
				m_color = value;
				MarkAsChanged();
			}
		}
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
	/// Flags the widget for a rebuild of its geometry.
	/// </summary>
	public void MarkAsChanged()
	{
		m_changed = true;
	}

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
