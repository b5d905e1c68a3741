// Stand-in for UnityEngine (Unity 4 era): LayerMask and the project's layer table.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A bit mask of layers, and the name-to-number table of the project's layers (Unity's built-in
	/// layers 0-5 and the user layers the scripts name, from 8 up).
	/// </summary>
	[Serializable]
	public struct LayerMask
	{
		#region Layer table
		/// <summary>The project's layer names by number; unnamed slots are "".</summary>
		private static readonly string[] m_names = BuildNames();

		private static string[] BuildNames()
		{
			string[] names = new string[32];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = "";
			}
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "Player";
			names[9] = "ActorGameObject";
			names[10] = "Background";
			return names;
		}
		#endregion

		#region Properties
		#endregion

		#region Static methods
		/// <summary>Layer number of a named layer, or -1 when no layer has that name.</summary>
		public static int NameToLayer(string InLayerName)
		{
			if (string.IsNullOrEmpty(InLayerName))
			{
				return -1;
			}
			return Array.IndexOf(m_names, InLayerName);
		}
		#endregion
	}
}
