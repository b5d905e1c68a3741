// Stand-in for NGUI 2.x (UIButtonActivate): a button part that shows or hides an object when the
// button is clicked (the scene's popup close buttons).
using UnityEngine;

/// <summary>
/// On click sets target active (state true) or inactive (state false); nothing without a target.
/// </summary>
public class UIButtonActivate : MonoBehaviour
{
	#region Variables
	public GameObject	target;
	public bool			state = true;
	#endregion

	#region Functions
	void OnClick()
	{
		if (target != null)
		{
			NGUITools.SetActive(target, state);
		}
	}
	#endregion
}
