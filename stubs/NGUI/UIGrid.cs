// Stand-in for NGUI 2.x (UIGrid): lays its children out in a grid of fixed cells.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Places the children in cells of cellWidth by cellHeight, rightward then downward
/// (Horizontal) or downward then rightward (Vertical), maxPerLine per line (0 = one line).
/// With sorted set the children are placed in name order, otherwise in child order; inactive
/// children are skipped when hideInactive is set. Each keeps its own z.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
	}

	#region Variables
	public Arrangement	arrangement = Arrangement.Horizontal;
	public int			maxPerLine = 0;
	public float		cellWidth = 200f;
	public float		cellHeight = 200f;
	/// <summary>
	/// Set to lay the grid out again on its next Update.
	/// </summary>
	public bool			repositionNow = false;
	public bool			sorted = false;
	public bool			hideInactive = true;

	private bool m_started = false;
	#endregion

	#region Functions
	void Start()
	{
		m_started = true;
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Lays the children out now; before the grid has started it is left to the first Update.
	/// </summary>
	public void Reposition()
	{
		if (!m_started)
		{
			repositionNow = true;
			return;
		}

		Transform myTrans = transform;
		List<Transform> children = new List<Transform>();

		for (int i = 0; i < myTrans.childCount; i++)
		{
			Transform child = myTrans.GetChild(i);

			if (child != null)
			{
				children.Add(child);
			}
		}

		if (sorted)
		{
			// A stable sort: children with the same name keep their child order.
			children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		}

		int x = 0;
		int y = 0;

		for (int i = 0; i < children.Count; i++)
		{
			Transform t = children[i];

			if (hideInactive && !t.gameObject.activeInHierarchy)
			{
				continue;
			}

			float depth = t.localPosition.z;

			if (arrangement == Arrangement.Horizontal)
			{
				t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);
			}
			else
			{
				t.localPosition = new Vector3(cellWidth * y, -cellHeight * x, depth);
			}

			x++;

			if (maxPerLine > 0 && x >= maxPerLine)
			{
				x = 0;
				y++;
			}
		}
	}
	#endregion
}
