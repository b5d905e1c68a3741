using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transform helpers: set a layer on a whole hierarchy, and find descendants by name.
/// </summary>
public static class TransformExtensions
{
	#region Functions
	/// <summary>
	/// Sets InLayer on the transform's object and on every object under it.
	/// </summary>
	public static void SetLayer(this Transform InTransform, int InLayer)
	{
		InTransform.gameObject.layer = InLayer;
		for (int i = 0; i < InTransform.childCount; i++)
		{
			InTransform.GetChild(i).SetLayer(InLayer);
		}
	}

	/// <summary>
	/// The first descendant (depth first, the transform itself excluded) named InName, or null.
	/// Inactive objects and what lies under them are searched only with InIncludeInactive.
	/// </summary>
	public static Transform FindChildByName(this Transform InTransform, string InName, bool InIncludeInactive = false)
	{
		List<Transform> found = new List<Transform>();
		Collect(InTransform, InName, InIncludeInactive, found);
		return found.Count > 0 ? found[0] : null;
	}

	/// <summary>
	/// Every active descendant named InName, depth first; an empty list when there is none.
	/// </summary>
	public static List<Transform> FindChildrenByName(this Transform InTransform, string InName)
	{
		List<Transform> found = new List<Transform>();
		Collect(InTransform, InName, false, found);
		return found;
	}

	private static void Collect(Transform InTransform, string InName, bool InIncludeInactive, List<Transform> InFound)
	{
		for (int i = 0; i < InTransform.childCount; i++)
		{
			Transform child = InTransform.GetChild(i);
			if (InIncludeInactive || child.gameObject.activeSelf)
			{
				if (child.name == InName)
				{
					InFound.Add(child);
				}
				Collect(child, InName, InIncludeInactive, InFound);
			}
		}
	}
	#endregion
}
