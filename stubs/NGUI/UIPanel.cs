// Stand-in for NGUI 2.x (UIPanel): the owner of widgets and of a clipping rectangle, headless:
// the clip rectangle and alpha are kept for scrolling maths; nothing is drawn.
using UnityEngine;

/// <summary>
/// Groups the widgets below it. clipRange is the visible rectangle in the panel's own space
/// (centre x, y and size z, w); a panel with a size clips, one with no size shows everything.
/// </summary>
public class UIPanel : MonoBehaviour
{
	#region Variables
	[SerializeField] private Vector4	m_clipRange = Vector4.zero;
	[SerializeField] private float	m_alpha = 1f;
	#endregion

	#region Properties
	public Vector4 clipRange
	{
		get { return m_clipRange; }
		set { m_clipRange = value; }
	}

	/// <summary>
	/// True when the panel has a clip rectangle.
	/// </summary>
	public bool IsClipped { get { return m_clipRange.z > 0f && m_clipRange.w > 0f; } }

	/// <summary>
	/// Alpha applied over every widget of the panel (0 to 1).
	/// </summary>
	public float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	public Transform cachedTransform { get { return transform; } }
	#endregion

	#region Functions
	/// <summary>
	/// The offset that brings the rectangle (InMin, InMax), in the panel's space, inside the clip
	/// rectangle.
	/// </summary>
	public Vector3 CalculateConstrainOffset(Vector2 InMin, Vector2 InMax)
	{
		float halfX = m_clipRange.z * 0.5f;
		float halfY = m_clipRange.w * 0.5f;
		Vector2 minArea = new Vector2(m_clipRange.x - halfX, m_clipRange.y - halfY);
		Vector2 maxArea = new Vector2(m_clipRange.x + halfX, m_clipRange.y + halfY);
		Vector2 offset = NGUIMath.ConstrainRect(InMin, InMax, minArea, maxArea);
		return new Vector3(offset.x, offset.y, 0f);
	}
	#endregion
}
