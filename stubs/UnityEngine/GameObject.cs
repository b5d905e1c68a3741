// Stand-in for UnityEngine (Unity 4 era): GameObject, a named, tagged, layered holder of components in a transform tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A scene object: its Transform first, then its other components. Objects made with new are in the
	/// scene; asset placeholders (Resources) are kept out of it and are never active in the hierarchy.
	/// </summary>
	public sealed class GameObject : Object
	{
		#region Fields
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		internal bool m_dontDestroyOnLoad;
		private int m_layer;
		private string m_tag = "Untagged";
		#endregion

		#region Construction
		public GameObject() : this("New Game Object", true)
		{
		}

		public GameObject(string InName) : this(InName, true)
		{
		}

		/// <summary>
		/// InRegister false makes an object that is not yet (clones) or never (assets) in the scene list.
		/// </summary>
		internal GameObject(string InName, bool InRegister)
		{
			name = InName;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (InRegister)
			{
				EngineLoop.RegisterGameObject(this);
			}
		}
		#endregion

		#region Properties
		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer
		{
			get { return m_layer; }
			set { m_layer = value; }
		}

		public string tag
		{
			get { return m_tag; }
			set { m_tag = value ?? "Untagged"; }
		}

		public bool CompareTag(string InTag)
		{
			return m_tag == InTag;
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		/// <summary>
		/// Active itself and through all its parents; assets never are.
		/// </summary>
		public bool activeInHierarchy
		{
			get
			{
				if (m_isAsset || !m_activeSelf)
				{
					return false;
				}
				Transform parent = m_transform.m_parent;
				return (object)parent == null || parent.m_gameObject.activeInHierarchy;
			}
		}

		public bool isStatic { get; set; }
		#endregion

		#region Activation
		public void SetActive(bool InValue)
		{
			if (m_activeSelf == InValue)
			{
				return;
			}
			EngineLoop.ChangeActivation(m_transform, () => m_activeSelf = InValue);
		}
		#endregion

		#region Components
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type InType)
		{
			return EngineLoop.AddComponent(this, InType);
		}

		public Component GetComponent(Type InType)
		{
			for (int i = 0; i < m_components.Count; ++i)
			{
				Component c = m_components[i];
				if (!c.m_destroyed && InType.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<Component> found = new List<Component>();
			CollectComponents(typeof(T), found);
			return ToArray<T>(found);
		}

		public Component GetComponentInChildren(Type InType)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(m_transform, InType, false, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public T[] GetComponentsInChildren<T>(bool InIncludeInactive) where T : Component
		{
			List<Component> found = new List<Component>();
			CollectInChildren(m_transform, typeof(T), InIncludeInactive, found, false);
			return ToArray<T>(found);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		private void CollectComponents(Type InType, List<Component> InFound)
		{
			for (int i = 0; i < m_components.Count; ++i)
			{
				Component c = m_components[i];
				if (!c.m_destroyed && InType.IsInstanceOfType(c))
				{
					InFound.Add(c);
				}
			}
		}

		private static void CollectInChildren(Transform InTransform, Type InType, bool InIncludeInactive, List<Component> InFound, bool InFirstOnly)
		{
			GameObject go = InTransform.m_gameObject;
			if (go.m_destroyed || (!InIncludeInactive && !go.activeInHierarchy && !go.m_isAsset))
			{
				return;
			}
			if (go.m_isAsset && !InIncludeInactive && !go.m_activeSelf)
			{
				return;
			}
			go.CollectComponents(InType, InFound);
			for (int i = 0; i < InTransform.m_children.Count; ++i)
			{
				if (InFirstOnly && InFound.Count > 0)
				{
					return;
				}
				CollectInChildren(InTransform.m_children[i], InType, InIncludeInactive, InFound, InFirstOnly);
			}
		}

		private static T[] ToArray<T>(List<Component> InFound) where T : Component
		{
			T[] result = new T[InFound.Count];
			for (int i = 0; i < result.Length; ++i)
			{
				result[i] = (T)InFound[i];
			}
			return result;
		}
		#endregion

		#region Shortcuts (Unity 4)
		public Animation animation { get { return GetComponent<Animation>(); } }
		#endregion

		#region Messages
		/// <summary>
		/// Calls the named method (public or private) on every MonoBehaviour of this object, when it is
		/// active: with the value to a one-parameter method, else to a parameterless one.
		/// </summary>
		public void SendMessage(string InMethodName, object InValue, SendMessageOptions InOptions)
		{
			Deliver(InMethodName, InValue, true, InOptions);
		}

		public void SendMessage(string InMethodName, SendMessageOptions InOptions)
		{
			Deliver(InMethodName, null, false, InOptions);
		}

		/// <summary>
		/// Logs like Unity when a receiver is required and none had the method.
		/// </summary>
		private void Deliver(string InMethodName, object InValue, bool InHasValue, SendMessageOptions InOptions)
		{
			bool received = Messages.SendToObject(this, InMethodName, InValue, InHasValue);
			if (!received && InOptions == SendMessageOptions.RequireReceiver && activeInHierarchy)
			{
				Debug.LogError("SendMessage " + InMethodName + " has no receiver!");
			}
		}
		#endregion

		#region Find
		/// <summary>
		/// The first active object with the name, or a path "root/child/grandchild".
		/// </summary>
		public static GameObject Find(string InName)
		{
			if (InName == null)
			{
				return null;
			}
			string path = InName.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			List<GameObject> objects = EngineLoop.SceneObjects();
			for (int i = 0; i < objects.Count; ++i)
			{
				GameObject go = objects[i];
				if (go.m_destroyed || !go.activeInHierarchy || go.name != first)
				{
					continue;
				}
				if (slash < 0)
				{
					return go;
				}
				if ((object)go.m_transform.m_parent != null && InName.StartsWith("/"))
				{
					continue;
				}
				Transform child = go.m_transform.Find(path.Substring(slash + 1));
				if ((object)child != null && child.m_gameObject.activeInHierarchy)
				{
					return child.m_gameObject;
				}
			}
			return null;
		}
		#endregion
	}
}
