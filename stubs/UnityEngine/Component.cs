// Stand-in for UnityEngine (Unity 4 era): Component and Behaviour, the parts attached to a GameObject.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A part of a GameObject. Its name and tag are the object's; the lookups forward to the object.
	/// </summary>
	public class Component : Object
	{
		#region Fields
		internal GameObject m_gameObject;
		/// <summary>Awake has been sent (the object was active once since the component was added).</summary>
		internal bool m_awoken;
		/// <summary>Start has been sent.</summary>
		internal bool m_started;
		/// <summary>OnEnable has been sent and OnDisable not since.</summary>
		internal bool m_enableSent;
		#endregion

		#region Properties
		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return (object)m_gameObject == null ? null : m_gameObject.m_transform; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public bool CompareTag(string InTag)
		{
			return m_gameObject.CompareTag(InTag);
		}

		internal override string GetObjectName()
		{
			return (object)m_gameObject == null ? base.GetObjectName() : m_gameObject.name;
		}

		internal override void SetObjectName(string InName)
		{
			if ((object)m_gameObject == null)
			{
				base.SetObjectName(InName);
			}
			else
			{
				m_gameObject.name = InName;
			}
		}
		#endregion

		#region Shortcuts (Unity 4)
		public Animation animation { get { return m_gameObject.animation; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public ParticleSystem particleSystem { get { return m_gameObject.particleSystem; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public AudioSource audio { get { return m_gameObject.audio; } }
		#endregion

		#region Lookups
		public Component GetComponent(Type InType)
		{
			return m_gameObject.GetComponent(InType);
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(string InTypeName)
		{
			return m_gameObject.GetComponent(InTypeName);
		}

		public Component[] GetComponents(Type InType)
		{
			return m_gameObject.GetComponents(InType);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_gameObject.GetComponents<T>();
		}

		public Component GetComponentInChildren(Type InType)
		{
			return m_gameObject.GetComponentInChildren(InType);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public Component[] GetComponentsInChildren(Type InType, bool InIncludeInactive)
		{
			return m_gameObject.GetComponentsInChildren(InType, InIncludeInactive);
		}

		public Component[] GetComponentsInChildren(Type InType)
		{
			return m_gameObject.GetComponentsInChildren(InType, false);
		}

		public T[] GetComponentsInChildren<T>(bool InIncludeInactive) where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(InIncludeInactive);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(false);
		}

		public T GetComponentInParent<T>() where T : Component
		{
			return m_gameObject.GetComponentInParent<T>();
		}
		#endregion

		#region Messages
		public void SendMessage(string InMethodName, object InValue, SendMessageOptions InOptions)
		{
			m_gameObject.SendMessage(InMethodName, InValue, InOptions);
		}

		public void SendMessage(string InMethodName)
		{
			m_gameObject.SendMessage(InMethodName);
		}

		public void SendMessage(string InMethodName, object InValue)
		{
			m_gameObject.SendMessage(InMethodName, InValue);
		}

		public void SendMessage(string InMethodName, SendMessageOptions InOptions)
		{
			m_gameObject.SendMessage(InMethodName, InOptions);
		}

		public void BroadcastMessage(string InMethodName, object InValue, SendMessageOptions InOptions)
		{
			m_gameObject.BroadcastMessage(InMethodName, InValue, InOptions);
		}

		public void BroadcastMessage(string InMethodName)
		{
			m_gameObject.BroadcastMessage(InMethodName);
		}

		public void BroadcastMessage(string InMethodName, object InValue)
		{
			m_gameObject.BroadcastMessage(InMethodName, InValue);
		}

		public void BroadcastMessage(string InMethodName, SendMessageOptions InOptions)
		{
			m_gameObject.BroadcastMessage(InMethodName, InOptions);
		}

		public void SendMessageUpwards(string InMethodName, object InValue, SendMessageOptions InOptions)
		{
			m_gameObject.SendMessageUpwards(InMethodName, InValue, InOptions);
		}

		public void SendMessageUpwards(string InMethodName)
		{
			m_gameObject.SendMessageUpwards(InMethodName);
		}

		public void SendMessageUpwards(string InMethodName, object InValue)
		{
			m_gameObject.SendMessageUpwards(InMethodName, InValue);
		}

		public void SendMessageUpwards(string InMethodName, SendMessageOptions InOptions)
		{
			m_gameObject.SendMessageUpwards(InMethodName, InOptions);
		}
		#endregion

		#region Engine hooks
		/// <summary>
		/// Whether the component takes part in OnEnable/OnDisable and Update (Behaviour: its enabled flag).
		/// </summary>
		internal virtual bool IsEnabledFlag
		{
			get { return true; }
		}

		/// <summary>Awake: scripts get their message by name; engine parts override.</summary>
		internal virtual void EngineAwake()
		{
		}

		internal virtual void EngineEnable()
		{
		}

		internal virtual void EngineDisable()
		{
		}

		internal virtual void EngineDestroy()
		{
		}

		/// <summary>
		/// Per-frame work of engine parts (animation time, particles, audio); called after coroutines.
		/// </summary>
		internal virtual void EngineTick(float InDeltaTime)
		{
		}

		/// <summary>
		/// Engine parts that need EngineTick each frame.
		/// </summary>
		internal virtual bool NeedsTick
		{
			get { return false; }
		}
		#endregion
	}

	/// <summary>
	/// A component that can be switched on and off; the switch sends OnEnable / OnDisable while the
	/// object is active.
	/// </summary>
	public class Behaviour : Component
	{
		#region Fields
		internal bool m_enabled = true;
		#endregion

		#region Properties
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				EngineLoop.SyncComponent(this);
			}
		}

		internal override bool IsEnabledFlag
		{
			get { return m_enabled; }
		}
		#endregion
	}
}
