using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the UI screens that started (UI.Start adds, UI.OnDestroy removes) and calls Heartbeat on
/// each active one every frame from Core.Heartbeat. The tick walks a copy of the list, so screens
/// added or removed during it are safe.
/// </summary>
public class UIManager
{
	#region Variables
	private List<UI> m_uis = new List<UI>();

	private List<UI> m_snapshot = new List<UI>();
	#endregion

	#region Functions
	public void Add(UI InUI)
	{
		if (!m_uis.Contains(InUI))
		{
			m_uis.Add(InUI);
		}
	}

	public void Remove(UI InUI)
	{
		m_uis.Remove(InUI);
	}

	public void Heartbeat()
	{
		m_snapshot.Clear();
		m_snapshot.AddRange(m_uis);
		for (int i = 0; i < m_snapshot.Count; i++)
		{
			UI ui = m_snapshot[i];
			// Like Update: destroyed, inactive or disabled screens do not tick.
			if (ui != null && ui.enabled && ui.gameObject.activeInHierarchy)
			{
				ui.Heartbeat();
			}
		}
		m_snapshot.Clear();
	}
	#endregion
}
