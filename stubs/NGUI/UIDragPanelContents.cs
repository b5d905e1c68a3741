// Stand-in for NGUI 2.x (UIDragPanelContents): lets a touch on a child drag its draggable panel.
using UnityEngine;

/// <summary>
/// Put on the items inside a draggable panel: the press and drag events they receive (OnPress,
/// OnDrag, sent by the host like the UI camera would) drag the panel.
/// </summary>
public class UIDragPanelContents : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// The panel to drag; found in the parents when left empty.
	/// </summary>
	public UIDraggablePanel draggablePanel;
	#endregion

	#region Functions
	void Start()
	{
		if (draggablePanel == null)
		{
			draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		}
	}

	void OnPress(bool InPressed)
	{
		if (enabled && gameObject.activeInHierarchy && draggablePanel != null)
		{
			draggablePanel.Press(InPressed);
		}
	}

	void OnDrag(Vector2 InDelta)
	{
		if (enabled && gameObject.activeInHierarchy && draggablePanel != null)
		{
			draggablePanel.Drag(InDelta);
		}
	}
	#endregion
}
