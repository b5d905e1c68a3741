// Stand-in for the avatar system's AnimalSpeciesDef: the definition (asset) of one animal species.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One species: its id (what AnimalObject.SetSpeciesWithID takes) and its name. Every def made
/// registers itself, so an avatar can find a def by id; the newest def with an id wins.
/// </summary>
public class AnimalSpeciesDef : ScriptableObject
{
	#region Fields
	public string defID = "";
	public string defName = "";

	private static readonly List<AnimalSpeciesDef> s_defs = new List<AnimalSpeciesDef>();
	#endregion

	#region Registry
	public AnimalSpeciesDef()
	{
		s_defs.Add(this);
	}

	/// <summary>
	/// The newest live def with this id, or null.
	/// </summary>
	public static AnimalSpeciesDef FindByID(string InDefID)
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
