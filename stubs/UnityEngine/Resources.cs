// Stand-in for UnityEngine (Unity 4 era): Resources, which loads assets by path; here every path gives a blank
// placeholder of the asked type (missing art).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Loads placeholders: the same path and type give the same asset until Reset. A GameObject asset is
	/// kept out of the scene, like a prefab, so Instantiate makes scene copies of it.
	/// </summary>
	public static class Resources
	{
		#region Fields
		private static readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();
		#endregion

		#region Loading
		public static Object Load(string InPath)
		{
			return Load(InPath, typeof(GameObject));
		}

		public static Object Load(string InPath, Type InType)
		{
			if (InPath == null || InType == null || !typeof(Object).IsAssignableFrom(InType))
			{
				return null;
			}
			Type type = InType == typeof(Object) ? typeof(GameObject) : InType;
			string key = type.FullName + "|" + InPath;
			Object asset;
			if (m_loaded.TryGetValue(key, out asset) && asset)
			{
				return asset;
			}
			asset = CreatePlaceholder(type, InPath);
			if ((object)asset != null)
			{
				m_loaded[key] = asset;
			}
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.m_isDone = true;
			return operation;
		}

		private static Object CreatePlaceholder(Type InType, string InPath)
		{
			string name = InPath;
			int slash = name.LastIndexOf('/');
			if (slash >= 0)
			{
				name = name.Substring(slash + 1);
			}
			if (InType == typeof(GameObject))
			{
				GameObject go = new GameObject(name, false);
				go.m_isAsset = true;
				return go;
			}
			if (InType.IsAbstract || typeof(Component).IsAssignableFrom(InType))
			{
				return null;
			}
			Object asset = InType == typeof(ScriptableObject) || typeof(ScriptableObject).IsAssignableFrom(InType)
				? ScriptableObject.CreateInstance(InType)
				: (Object)Activator.CreateInstance(InType, true);
			asset.name = name;
			return asset;
		}
		#endregion

		#region Engine
		internal static void Reset()
		{
			m_loaded.Clear();
		}
		#endregion
	}
}
