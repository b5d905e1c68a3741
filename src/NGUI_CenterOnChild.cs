/*
 * Centres a dragged NGUI scroll panel on one child swatch and applies that swatch's colour to the
 * player's animal. When a drag ends, Recenter picks the child of parentForChildren nearest the
 * clip centre. CenterOn springs the panel there and calls UpdateIdx. UpdateIdx turns the centred
 * object into an index among this object's own children and uses that index in the colour tables.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Center On Child")]
public class NGUI_CenterOnChild : MonoBehaviour
{
	//Current selected tab, 0 = main color, 1 = secondary color
	public int 				m_colorSelectionID = 0;
	// Panel that is scrolled to center a child
	public UIDraggablePanel	draggablePanel;
	// Parent of the children that can be centered on
	public Transform  		parentForChildren;
	// Callback to execute when the object is centered
	public System.EventHandler		onCenteredOnChild;
	// Child that is currently centered
	public GameObject		centeredObject; 	
		
	private UIPanel 			panel;
	int 						m_centeredObjectIdx = 0;
	
	public int 		CenteredObjectIdx 	{ get { return m_centeredObjectIdx; }}
	/// <summary>
	/// Fetched lazily, so draggablePanel must be set before any centring; it is fetched again if
	/// the cached panel is null or destroyed.
	/// </summary>
	public UIPanel Panel 				 
	{
		get
		{
			if (!panel) 
			{
				panel = draggablePanel.GetComponent<UIPanel>();
			}
			return panel;
		}
	}
	
	/// <summary>
	/// Ignores a null target; otherwise records it, springs the panel and updates the colour.
	/// Passing InUpdate false previews the colour without saving it.
	/// </summary>
	public void CenterOn (Transform closest, bool InUpdate=true)
	{
		if(closest == null)
			return;
		
		// The clip centre is the local position plus the clip range's x and y offset, moved into
		// world space through the parent so it can be compared with the child's world position.
		Vector4 dragableClipRange = Panel.clipRange;
		Transform dragablePanelTransform = Panel.cachedTransform;
		Vector3 dragablePanelPosition = dragablePanelTransform.localPosition;
		dragablePanelPosition.x += dragableClipRange.x;
		dragablePanelPosition.y += dragableClipRange.y;
		dragablePanelPosition = dragablePanelTransform.parent.TransformPoint(dragablePanelPosition);
		
		centeredObject = closest.gameObject;
		
		// Calculate the object's local centered position
		Vector3 childPosition = dragablePanelTransform.InverseTransformPoint(closest.position);
		// Both points are in panel space: a child at x 300 with the clip centre at x 100 gives an
		// offset of 200, so the spring target is the current local x minus 200.
		Vector3 panelCenterPosition = dragablePanelTransform.InverseTransformPoint(dragablePanelPosition);
		// Offset the object to the center
		Vector3 offset = childPosition - panelCenterPosition; 
		
		// Respect draggable panel's scrolling options when springing back
		if(draggablePanel.scale.x == 0)
			offset.x = 0;
		
		if(draggablePanel.scale.y == 0)
			offset.y = 0;
		
		if(draggablePanel.scale.z == 0)
			offset.z = 0;	
		
		// Spring the panel to this calculated position
		SpringPanel.Begin(draggablePanel.gameObject, dragablePanelTransform.localPosition - offset, 8f);
		
		UpdateIdx(InUpdate);
	}

	/// <summary>
	/// The clip centre is moved back by the momentum times a tenth of momentumAmount, so momentum
	/// (2, 0, 0) with momentumAmount 35 shifts it by (7, 0, 0). Momentum is then zeroed.
	/// </summary>
	public void Recenter()
	{
		
		Vector4 dragableClipRange = Panel.clipRange;
		Transform dragablePanelTransform = Panel.cachedTransform;
		Vector3 dragablePanelPosition = dragablePanelTransform.localPosition;
		dragablePanelPosition.x += dragableClipRange.x;
		dragablePanelPosition.y += dragableClipRange.y;
		dragablePanelPosition = dragablePanelTransform.parent.TransformPoint(dragablePanelPosition);

		// Calculate the panel's current position, adjusting for momentum
		Vector3 panelCenter = dragablePanelPosition - draggablePanel.currentMomentum * (draggablePanel.momentumAmount * 0.1f);
		// Dampen the movement
		draggablePanel.currentMomentum = Vector3.zero;
		
		// Iterate through all the children and find the closest one
		float dist = float.MaxValue;
		Transform closest = null;
		
		// Squared distances are compared, and the strict less-than keeps the first child on a tie.
		// With no children, closest stays null and CenterOn ignores it.
		for (int i = 0, l = parentForChildren.childCount; i < l; ++i) 
		{		
			Transform child = parentForChildren.GetChild(i);
			float sqrDist = Vector3.SqrMagnitude(child.position - panelCenter);
			
			if (sqrDist < dist) 
			{
				dist = sqrDist;
				closest = child;
			}
		}
		
		
		// Centres, and so recolours, only when the nearest child differs from the current one or
		// none is set yet.
		if (centeredObject != null) 
		{
			if (centeredObject.transform != closest) 
			{
				CenterOn(closest);
			}
		}
		else
		{
			CenterOn(closest);
		}
		
	}

	/// <summary>
	/// Skips the index already recorded, so the same swatch is not applied twice in a row. Child
	/// order must match the colour arrays, since i indexes them directly.
	/// </summary>
	void UpdateIdx(bool InUpdate = true)
	{

		for (int i=0; i < this.gameObject.transform.childCount ; i++)
		{
			Transform childObject = this.gameObject.transform.GetChild(i);

			if(m_centeredObjectIdx != i && childObject.gameObject == centeredObject)
			{


				// Set the new centered object
				Color curColor = Color.white;
				// Shop item types other than the three below apply nothing but still record the
				// index.
				if( Core.GameManager.ObjectManager.Menu.ItemPreviewed != null)
				{
					DataHolder_Shop.ShopData shopData = Core.GameManager.ObjectManager.Menu.ItemPreviewed.ShopData;
					switch(shopData.m_type)
					{
					case DataHolder_Shop.EType.EYE:
						if(InUpdate)
						{
							Core.StatManager.SaveColor(i, shopData, StatManager.EColors.EYE);
						}
						curColor = Core.GameManager.ObjectManager.DataHolderColor.m_eyeColors[i];
						Core.GameManager.ObjectManager.Player.m_animalObject.SetEyeColor(curColor);
						break;
					case DataHolder_Shop.EType.PATTERN:
						if(InUpdate)
						{
							Core.StatManager.SaveColor(i, shopData, StatManager.EColors.PATTERN);
						}
						curColor = Core.GameManager.ObjectManager.DataHolderColor.m_patternColors[i];

						Core.GameManager.ObjectManager.Player.m_animalObject.SetBodyColor(2, curColor);
						break;
					case DataHolder_Shop.EType.CLOTHING:
						// An m_colorSelectionID of 0 uses the first accessory table and colour
						// slot 0; any other value uses the second table and slot 1.
						if(m_colorSelectionID == 0)
						{
							if(InUpdate)
							{
								Core.StatManager.SaveColor(i, shopData, StatManager.EColors.ACCESSORY_MAIN);
							}
							curColor = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[i];
							AnimalAccessoryDef prev = shopData.m_animalAccessoryDef;
							AnimalAttachedAccessory prevAccessory =  Core.GameManager.ObjectManager.Player.m_animalObject.GetAttachedAccessoryOnAttachPoint(prev.attachPoint);
							prevAccessory.SetColor(0,curColor);
						}
						else
						{
							if(InUpdate)
							{
								Core.StatManager.SaveColor(i, shopData, StatManager.EColors.ACCESSORY_SECONDARY);
							}
							curColor = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[i];
							AnimalAccessoryDef prev = shopData.m_animalAccessoryDef;
							AnimalAttachedAccessory prevAccessory =  Core.GameManager.ObjectManager.Player.m_animalObject.GetAttachedAccessoryOnAttachPoint(prev.attachPoint);
							prevAccessory.SetColor(1,curColor);
						}
						break;
					}
				}
				else
				{

		

					// Outside the COLOR customise mode nothing is applied, but the index is still
					// recorded.
					if(Core.GameManager.ObjectManager.Menu.CurrentCustomize == DataHolder_Shop.EShopCustomize.COLOR)
					{
						if(m_colorSelectionID == 0)
						{
							if(InUpdate)
							{
								Core.StatManager.SaveColor(i, null, StatManager.EColors.MAIN);
							}
							curColor = Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors1[i];
							Core.GameManager.ObjectManager.Player.m_animalObject.SetBodyColor(0,curColor);														
						}
						else
						{
							if(InUpdate)
							{
								Core.StatManager.SaveColor(i, null, StatManager.EColors.SECONDARY);
							}
							curColor = Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors2[i];
							Core.GameManager.ObjectManager.Player.m_animalObject.SetBodyColor(1,curColor);														
						}
					}
				}


				// Recorded only when a change was handled, so re-centring the same index does
				// nothing. A preview that saved nothing records no index, so a later save of the
				// same swatch still runs.
				m_centeredObjectIdx = InUpdate ? i : -1;
				break;
			}
		}
	}
	
	
	void Awake()
	{
		draggablePanel.onDragFinished = OnDragFinished;
	}
	
	void OnDragFinished()
	{
		if (enabled) 
			Recenter();
	}
	
	void OnEnable()
	{

	}
	
}
