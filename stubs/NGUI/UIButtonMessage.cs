// Stand-in for NGUI 2.x (UIButtonMessage): sends a method name to a target on a UI event.
using UnityEngine;

/// <summary>
/// On its trigger event (OnClick by default) sends functionName, with this object as argument,
/// to target (default: this object), or to target and every object below it when
/// includeChildren is set. Does nothing while disabled.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	#region Variables
	public GameObject	target;
	public string		functionName;
	public Trigger		trigger = Trigger.OnClick;
	public bool			includeChildren = false;
	#endregion

	#region Functions
	void OnPress(bool InIsPressed)
	{
		if (enabled && ((InIsPressed && trigger == Trigger.OnPress) || (!InIsPressed && trigger == Trigger.OnRelease)))
		{
			Send();
		}
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Send();
		}
	}

	private void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}

		if (target == null)
		{
			target = gameObject;
		}

		if (includeChildren)
		{
			Transform[] transforms = target.GetComponentsInChildren<Transform>();

			for (int i = 0; i < transforms.Length; i++)
			{
				transforms[i].gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion
}
