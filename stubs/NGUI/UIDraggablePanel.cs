// Stand-in for NGUI 2.x (UIDraggablePanel): drags a clipped panel's contents, headless: the host
// (or a UIDragPanelContents) feeds Press and Drag; momentum and springs run over frames.
using UnityEngine;

/// <summary>
/// Scrolls the contents of the UIPanel on the same object. Moving the panel's transform shifts
/// the clip rectangle the other way, so the window stays still and the contents slide. Drag
/// deltas are in the parent's units (UI pixels); scale says which axes may move. On release the
/// panel keeps its momentum, springs back inside its bounds and calls onDragFinished.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		MomentumAndSpring,
	}

	public delegate void OnDragFinished();

	#region Variables
	public DragEffect	dragEffect = DragEffect.MomentumAndSpring;
	/// <summary>
	/// Keep the contents inside the clip rectangle (instantly while dragging without a spring,
	/// with a spring on release).
	/// </summary>
	public bool			restrictWithinPanel = true;
	public float		momentumAmount = 35f;
	/// <summary>
	/// Drag multiplier per axis; 0 locks an axis.
	/// </summary>
	public Vector3		scale = new Vector3(1f, 0f, 0f);
	public OnDragFinished onDragFinished;

	private Vector3	m_momentum = Vector3.zero;
	private bool	m_pressed = false;
	#endregion

	#region Properties
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	/// <summary>
	/// Velocity left from the drag, in world units, used up over the next frames.
	/// </summary>
	public Vector3 currentMomentum
	{
		get { return m_momentum; }
		set { m_momentum = value; }
	}
	#endregion

	#region Functions
	/// <summary>
	/// A finger goes down on (true) or lifts from (false) the contents.
	/// </summary>
	public void Press(bool InPressed)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}

		if (InPressed)
		{
			m_pressed = true;
			m_momentum = Vector3.zero;
			DisableSpring();
		}
		else if (m_pressed)
		{
			m_pressed = false;

			if (restrictWithinPanel && IsClipped() && dragEffect == DragEffect.MomentumAndSpring)
			{
				RestrictWithinBounds(false);
			}

			if (onDragFinished != null)
			{
				onDragFinished();
			}
		}
	}

	/// <summary>
	/// The held finger moves by InDelta (parent units).
	/// </summary>
	public void Drag(Vector2 InDelta)
	{
		if (!enabled || !gameObject.activeInHierarchy || !m_pressed)
		{
			return;
		}

		Vector3 local = new Vector3(InDelta.x * scale.x, InDelta.y * scale.y, 0f);
		Vector3 offset = local;
		Transform parent = transform.parent;

		if (parent != null)
		{
			offset = parent.TransformPoint(local) - parent.TransformPoint(Vector3.zero);
		}

		m_momentum = m_momentum + offset * (0.01f * momentumAmount * 0.67f);
		MoveAbsolute(offset);

		if (restrictWithinPanel && IsClipped() && dragEffect != DragEffect.MomentumAndSpring)
		{
			RestrictWithinBounds(true);
		}
	}

	/// <summary>
	/// Moves the contents by InRelative in the parent's units, keeping the window still.
	/// </summary>
	public void MoveRelative(Vector3 InRelative)
	{
		transform.localPosition += InRelative;

		UIPanel p = panel;

		if (p != null)
		{
			Vector4 clip = p.clipRange;
			clip.x -= InRelative.x;
			clip.y -= InRelative.y;
			p.clipRange = clip;
		}
	}

	/// <summary>
	/// Moves the contents by a world-space offset.
	/// </summary>
	public void MoveAbsolute(Vector3 InAbsolute)
	{
		Vector3 a = transform.InverseTransformPoint(InAbsolute);
		Vector3 b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>
	/// Stops a running SpringPanel on this object.
	/// </summary>
	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();

		if (sp != null)
		{
			sp.enabled = false;
		}
	}

	/// <summary>
	/// Brings the contents back inside the clip rectangle: at once, or with a spring when
	/// InInstant is false and the drag effect springs. Returns whether they were outside.
	/// </summary>
	public bool RestrictWithinBounds(bool InInstant)
	{
		UIPanel p = panel;
		Vector3 min;
		Vector3 max;

		if (p == null || !CalculateBounds(out min, out max))
		{
			return false;
		}

		Vector3 constraint = p.CalculateConstrainOffset(new Vector2(min.x, min.y), new Vector2(max.x, max.y));

		if (constraint.magnitude > 0.001f)
		{
			if (!InInstant && dragEffect == DragEffect.MomentumAndSpring)
			{
				SpringPanel.Begin(gameObject, transform.localPosition + constraint, 13f);
			}
			else
			{
				MoveRelative(constraint);
				m_momentum = Vector3.zero;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses up the momentum after a release and keeps the contents inside the panel meanwhile.
	/// </summary>
	void LateUpdate()
	{
		float delta = Time.deltaTime;

		if (!m_pressed)
		{
			if (m_momentum.magnitude > 0.0001f)
			{
				Vector3 offset = NGUIMath.SpringDampen(ref m_momentum, 9f, delta);
				MoveAbsolute(offset);

				if (restrictWithinPanel && IsClipped())
				{
					RestrictWithinBounds(false);
				}
				return;
			}
			m_momentum = Vector3.zero;
		}
		NGUIMath.SpringDampen(ref m_momentum, 9f, delta);
	}

	void OnDisable()
	{
		m_pressed = false;
	}

	private bool IsClipped()
	{
		UIPanel p = panel;
		return p != null && p.IsClipped;
	}

	/// <summary>
	/// Extent of the widgets below the panel, in the panel's space. As in NGUI 2.x a widget's size
	/// is its transform's scale: each covers the unit square around its position.
	/// </summary>
	private bool CalculateBounds(out Vector3 OutMin, out Vector3 OutMax)
	{
		OutMin = Vector3.zero;
		OutMax = Vector3.zero;

		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		bool found = false;

		for (int i = 0; i < widgets.Length; i++)
		{
			Transform w = widgets[i].transform;

			for (int corner = 0; corner < 4; corner++)
			{
				Vector3 local = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, 0f);
				Vector3 point = transform.InverseTransformPoint(w.TransformPoint(local));

				if (!found)
				{
					OutMin = point;
					OutMax = point;
					found = true;
				}
				else
				{
					OutMin = new Vector3(Mathf.Min(OutMin.x, point.x), Mathf.Min(OutMin.y, point.y), Mathf.Min(OutMin.z, point.z));
					OutMax = new Vector3(Mathf.Max(OutMax.x, point.x), Mathf.Max(OutMax.y, point.y), Mathf.Max(OutMax.z, point.z));
				}
			}
		}
		return found;
	}
	#endregion
}
