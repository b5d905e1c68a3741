// Stand-in for UnityEngine (Unity 4 era): ScriptableObject, a script-defined data asset that lives outside the scene.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A data asset. CreateInstance gives it the serializer's defaults, then Awake and OnEnable.
	/// </summary>
	public class ScriptableObject : Object
	{
		#region Creation
		public static ScriptableObject CreateInstance(Type InType)
		{
			if (InType == null || !typeof(ScriptableObject).IsAssignableFrom(InType) || InType.IsAbstract)
			{
				return null;
			}
			ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(InType, true);
			Cloning.ApplyDefaults(asset);
			Messages.Send(asset, "Awake", null, false);
			Messages.Send(asset, "OnEnable", null, false);
			return asset;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
		#endregion
	}
}
