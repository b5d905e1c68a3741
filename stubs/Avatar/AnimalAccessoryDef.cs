// Stand-in for the avatar system's AnimalAccessoryDef: the definition (asset) of one accessory.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One accessory: its id (what AnimalObject.AttachAccessoryWithID takes), its name (what the save
/// keeps per attach point) and its attach point. Every def made registers itself, so an avatar can
/// find a def by id; the newest def with an id wins.
/// </summary>
public class AnimalAccessoryDef : ScriptableObject
{
	#region Fields
	public string defID = "";
	public string defName = "";
	public AnimalAccessoryAttachPoint attachPoint = AnimalAccessoryAttachPoint.Head;

	private static readonly List<AnimalAccessoryDef> s_defs = new List<AnimalAccessoryDef>();
	#endregion

	#region Registry
	public AnimalAccessoryDef()
	{
		s_defs.Add(this);
	}

	/// <summary>
	/// The newest live def with this id, or null.
	/// </summary>
	public static AnimalAccessoryDef FindByID(string InDefID)
	{
		for (int i = s_defs.Count - 1; i >= 0; i--)
		{
			if (s_defs[i] == null)
			{
				s_defs.RemoveAt(i);
			}
			else if (s_defs[i].defID == InDefID)
			{
				return s_defs[i];
			}
		}
		return null;
	}
	#endregion
}
