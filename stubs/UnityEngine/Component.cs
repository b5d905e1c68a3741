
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

		#region Lookups
		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool InIncludeInactive) where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(InIncludeInactive);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(false);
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
