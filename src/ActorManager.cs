using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ticks every registered Actor from Core.Heartbeat: each actor newly registered gets Initialize
/// once, then Heartbeat every frame while its object is active and the component enabled. All
/// pending actors are initialised before any actor ticks (LevelManager must be set up before the
/// camera rig's first heartbeat). The tick walks a copy of the list, so actors added, despawned or
/// destroyed during it are safe; destroyed actors are dropped at the next tick. While a run is
/// paused no actor ticks, so play stands still until it resumes.
/// </summary>
public class ActorManager
{
	#region Variables
	/// <summary>
	/// Registered actors that have not had Initialize yet.
	/// </summary>
	private List<Actor> m_pending = new List<Actor>();

	private List<Actor> m_actors = new List<Actor>();

	private List<CollidingActor> m_collidingActors = new List<CollidingActor>();

	private List<Actor> m_snapshot = new List<Actor>();
	#endregion

	#region Properties
	/// <summary>
	/// Every registered CollidingActor, in registration order; the player tests its landings
	/// against them.
	/// </summary>
	public List<CollidingActor> CollidingActors
	{
		get { return m_collidingActors; }
	}
	#endregion

	#region Functions
	/// <summary>
	/// Registers an actor (from its Awake and Start); adding the same actor twice does nothing.
	/// </summary>
	public void Add(Actor InActor)
	{
		if (m_pending.Contains(InActor) || m_actors.Contains(InActor))
		{
			return;
		}

		m_pending.Add(InActor);
		if (InActor is CollidingActor)
		{
			m_collidingActors.Add((CollidingActor)InActor);
		}
	}

	public void Heartbeat()
	{
		m_pending.RemoveAll(delegate(Actor InActor) { return InActor == null; });
		m_actors.RemoveAll(delegate(Actor InActor) { return InActor == null; });
		m_collidingActors.RemoveAll(delegate(CollidingActor InActor) { return InActor == null; });

		m_snapshot.Clear();
		m_snapshot.AddRange(m_pending);
		for (int i = 0; i < m_snapshot.Count; i++)
		{
			Actor actor = m_snapshot[i];
			// Inactive (for example pooled) actors wait until they are active.
			if (IsLive(actor) && m_pending.Remove(actor))
			{
				m_actors.Add(actor);
				actor.Initialize();
			}
		}

		// As with the scene's animations (GameManager.SetPaused), a pause holds a run still.
		ObjectManager objects = Core.GameManager != null ? Core.GameManager.ObjectManager : null;
		if (objects != null && objects.Player != null && objects.Player.InGamePlay && Core.GameManager.GetPaused())
		{
			return;
		}

		m_snapshot.Clear();
		m_snapshot.AddRange(m_actors);
		for (int i = 0; i < m_snapshot.Count; i++)
		{
			if (IsLive(m_snapshot[i]))
			{
				m_snapshot[i].Heartbeat();
			}
		}
		m_snapshot.Clear();
	}

	private bool IsLive(Actor InActor)
	{
		return InActor != null && InActor.enabled && InActor.gameObject.activeInHierarchy;
	}
	#endregion
}
