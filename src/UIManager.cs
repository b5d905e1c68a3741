using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the UI screens that started (UI.Start adds, UI.OnDestroy removes) and calls Heartbeat on
/// each active one every frame from Core.Heartbeat. Screens added or removed during the tick are
/// safe: the tick walks a copy of the list.
/// </summary>
public class UIManager
{
	#region Variables
	private List<UI> m_uis = new List<UI>();

	private List<UI> m_snapshot = new List<UI>();
	#endregion

	#region Functions
	public UIManager()
	{
	}

	/// <summary>
	/// Adding the same screen twice does nothing.
	/// </summary>
	public void Add(UI InUI)
	{
		if (InUI == null || m_uis.Contains(InUI))
		{
			return;
		}

		m_uis.Add(InUI);
	}

	/// <summary>
	/// An unknown screen is ignored.
	/// </summary>
	public void Remove(UI InUI)
	{
		// Reference comparison, so a screen being destroyed (equal to null) is still found.
		for (int i = m_uis.Count - 1; i >= 0; i--)
		{
			if (ReferenceEquals(m_uis[i], InUI))
			{
				m_uis.RemoveAt(i);
			}
		}
	}

	public void Heartbeat()
	{
		m_uis.RemoveAll(delegate(UI InUI) { return InUI == null; });

		m_snapshot.Clear();
		m_snapshot.AddRange(m_uis);
		for (int i = 0; i < m_snapshot.Count; i++)
		{
			UI ui = m_snapshot[i];
			// Like Update: destroyed, inactive or disabled screens do not tick.
			if (ui == null || !ui.enabled || !ui.gameObject.activeInHierarchy)
			{
				continue;
			}

			ui.Heartbeat();
		}
		m_snapshot.Clear();
	}
	#endregion
}
