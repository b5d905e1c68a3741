using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transform helpers: set a layer on a whole hierarchy, and find descendants by name.
/// </summary>
public static class TransformExtensions
{
	#region Functions
	/// <summary>
	/// Sets InLayer on the transform's object and on every object under it. A layer outside 0..31
	/// (LayerMask.NameToLayer gives -1 for an unknown name) is refused with a warning.
	/// </summary>
	public static void SetLayer(this Transform InTransform, int InLayer)
	{
		if (InTransform == null)
		{
			return;
		}

		if (InLayer < 0 || InLayer > 31)
		{
			Debug.LogWarning("SetLayer: invalid layer " + InLayer + " for " + InTransform.name);
			return;
		}

		InTransform.gameObject.layer = InLayer;
		for (int i = 0; i < InTransform.childCount; i++)
		{
			InTransform.GetChild(i).SetLayer(InLayer);
		}
	}

	/// <summary>
	/// The first descendant (depth first, the transform itself excluded) named InName, or null.
	/// The search goes through the whole hierarchy; inactive objects and what lies under them are
	/// searched only with InIncludeInactive.
	/// </summary>
	public static Transform FindChildByName(this Transform InTransform, string InName, bool InIncludeInactive = false)
	{
		if (InTransform == null)
		{
			return null;
		}

		for (int i = 0; i < InTransform.childCount; i++)
		{
			Transform child = InTransform.GetChild(i);
			if (!InIncludeInactive && !child.gameObject.activeSelf)
			{
				continue;
			}

			if (child.name == InName)
			{
				return child;
			}

			Transform found = child.FindChildByName(InName, InIncludeInactive);
			if (found != null)
			{
				return found;
			}
		}

		return null;
	}

	/// <summary>
	/// Every descendant named InName (depth first, the transform itself excluded); an empty list
	/// when there is none. Inactive objects are searched only with InIncludeInactive.
	/// </summary>
	public static List<Transform> FindChildrenByName(this Transform InTransform, string InName, bool InIncludeInactive = false)
	{
		List<Transform> found = new List<Transform>();
		CollectChildrenByName(InTransform, InName, InIncludeInactive, found);
		return found;
	}

	private static void CollectChildrenByName(Transform InTransform, string InName, bool InIncludeInactive, List<Transform> InFound)
	{
		if (InTransform == null)
		{
			return;
		}

		for (int i = 0; i < InTransform.childCount; i++)
		{
			Transform child = InTransform.GetChild(i);
			if (!InIncludeInactive && !child.gameObject.activeSelf)
			{
				continue;
			}

			if (child.name == InName)
			{
				InFound.Add(child);
			}

			CollectChildrenByName(child, InName, InIncludeInactive, InFound);
		}
	}
	#endregion
}
