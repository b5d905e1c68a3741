using UnityEngine;

/// <summary>
/// Base of every game object that the ActorManager ticks. Awake caches the visual model, the
/// renderers and the Animation, and registers with Core.ActorManager (again in Start,
/// for actors that woke before the Core was built). The manager then calls Initialize once, on its
/// first heartbeat after the registration (so after whoever spawned the object has set it up), and
/// Heartbeat every frame while the object is active. OnSpawned/OnDespawned are the pool messages.
/// </summary>
public class Actor : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// The visual model: the first child of the actor's transform (null for bare actors such as an
	/// added Moveable). Its transform is rotated or scaled by the subclasses, and named nodes such as
	/// "offset" are looked up under it.
	/// </summary>
	protected GameObject m_spawnedModel;

	/// <summary>
	/// Every renderer under the actor when it woke; subclasses may collect them again.
	/// </summary>
	protected Renderer[] m_renderers = new Renderer[0];

	private Animation m_animComponent;

	private Moveable m_moveable;

	private bool m_spawned = false;
	#endregion

	#region Properties
	/// <summary>
	/// The model's Animation, found under the actor in Awake; the player replaces it with its
	/// avatar's.
	/// </summary>
	public Animation AnimComponent
	{
		get { return m_animComponent; }
		set { m_animComponent = value; }
	}

	/// <summary>
	/// The scroll-follow component on the same object, looked up on read until one is set.
	/// </summary>
	public Moveable Moveable
	{
		get
		{
			if (m_moveable == null)
			{
				m_moveable = GetComponent<Moveable>();
			}
			return m_moveable;
		}
		set { m_moveable = value; }
	}

	/// <summary>
	/// True between the pool's OnSpawned and OnDespawned messages.
	/// </summary>
	public bool Spawned
	{
		get { return m_spawned; }
	}
	#endregion

	#region Unity Functions
	public virtual void Awake()
	{
		if (m_spawnedModel == null && transform.childCount > 0)
		{
			m_spawnedModel = transform.GetChild(0).gameObject;
		}

		m_renderers = GetComponentsInChildren<Renderer>();

		if (m_animComponent == null)
		{
			m_animComponent = GetComponentInChildren<Animation>();
		}

		Register();
	}

	void Start()
	{
		Register();
	}

	/// <summary>
	/// The ActorManager drops destroyed actors itself; subclasses extend this.
	/// </summary>
	public virtual void OnDestroy()
	{
	}
	#endregion

	#region Functions
	/// <summary>
	/// Called once by the ActorManager, before the first Heartbeat.
	/// </summary>
	public virtual void Initialize()
	{
	}

	/// <summary>
	/// Called every frame by the ActorManager while the object is active.
	/// </summary>
	public virtual void Heartbeat()
	{
	}

	public virtual void OnSpawned()
	{
		m_spawned = true;
	}

	public virtual void OnDespawned()
	{
		m_spawned = false;
	}

	/// <summary>
	/// Asks the actor to leave play. The base only does the bookkeeping; each pooled subclass hands
	/// itself back to its own pool with SharedData.Despawn after calling this.
	/// </summary>
	public virtual void Despawn()
	{
	}

	private void Register()
	{
		if (Core.ActorManager != null)
		{
			Core.ActorManager.Add(this);
		}
	}
	#endregion
}
