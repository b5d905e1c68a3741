using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ticks every registered Actor from Core.Heartbeat: each actor newly registered gets Initialize
/// once, then Heartbeat every frame while its object is active and the component enabled. All
/// pending actors are initialised before any actor ticks (LevelManager must be set up before the
/// camera rig's first heartbeat). Actors added, despawned or destroyed during the tick are safe:
/// the tick walks a copy of the list, and an actor made during it starts on the next frame.
/// </summary>
public class ActorManager
{
	#region Variables
	/// <summary>
	/// Registered actors that have not had Initialize yet.
	/// </summary>
	private List<Actor> m_pending = new List<Actor>();

	/// <summary>
	/// Initialised actors, ticked every frame.
	/// </summary>
	private List<Actor> m_actors = new List<Actor>();

	private List<CollidingActor> m_collidingActors = new List<CollidingActor>();

	private List<Actor> m_snapshot = new List<Actor>();
	#endregion

	#region Properties
	/// <summary>
	/// Every registered CollidingActor, in registration order; the player tests its landings
	/// against them. Destroyed ones are removed on the next heartbeat.
	/// </summary>
	public List<CollidingActor> CollidingActors
	{
		get { return m_collidingActors; }
	}
	#endregion

	#region Functions
	public ActorManager()
	{
	}

	/// <summary>
	/// Registers an actor (from its Awake or Start); adding the same actor twice does nothing.
	/// </summary>
	public void Add(Actor InActor)
	{
		if (InActor == null || m_pending.Contains(InActor) || m_actors.Contains(InActor))
		{
			return;
		}

		m_pending.Add(InActor);

		CollidingActor colliding = InActor as CollidingActor;
		if (colliding != null && !m_collidingActors.Contains(colliding))
		{
			m_collidingActors.Add(colliding);
		}
	}

	/// <summary>
	/// Unregisters an actor (from its OnDestroy); an unknown actor is ignored.
	/// </summary>
	public void Remove(Actor InActor)
	{
		// Reference comparison, so a destroyed actor (equal to null) is still found.
		RemoveReference(m_pending, InActor);
		RemoveReference(m_actors, InActor);

		CollidingActor colliding = InActor as CollidingActor;
		if ((object)colliding != null)
		{
			for (int i = m_collidingActors.Count - 1; i >= 0; i--)
			{
				if (ReferenceEquals(m_collidingActors[i], colliding))
				{
					m_collidingActors.RemoveAt(i);
				}
			}
		}
	}

	public void Heartbeat()
	{
		RemoveDestroyed();

		// Initialise first: everything registered before this frame's tick is set up before any
		// heartbeat runs.
		m_snapshot.Clear();
		m_snapshot.AddRange(m_pending);
		for (int i = 0; i < m_snapshot.Count; i++)
		{
			Actor actor = m_snapshot[i];
			if (!IsLive(actor) || !m_pending.Contains(actor))
			{
				// Inactive (for example pooled) actors wait until they are active.
				continue;
			}

			// Moved before the call, so an Initialize that throws is not repeated every frame.
			m_pending.Remove(actor);
			m_actors.Add(actor);
			actor.Initialize();
		}

		m_snapshot.Clear();
		m_snapshot.AddRange(m_actors);
		for (int i = 0; i < m_snapshot.Count; i++)
		{
			Actor actor = m_snapshot[i];
			// Skips actors destroyed, deactivated or despawned earlier in this same tick.
			if (!IsLive(actor))
			{
				continue;
			}

			actor.Heartbeat();
		}
		m_snapshot.Clear();
	}

	/// <summary>
	/// An actor ticks while it exists, its object is active in the hierarchy and it is enabled.
	/// </summary>
	private bool IsLive(Actor InActor)
	{
		return InActor != null && InActor.enabled && InActor.gameObject.activeInHierarchy;
	}

	private void RemoveDestroyed()
	{
		m_pending.RemoveAll(delegate(Actor InActor) { return InActor == null; });
		m_actors.RemoveAll(delegate(Actor InActor) { return InActor == null; });
		m_collidingActors.RemoveAll(delegate(CollidingActor InActor) { return InActor == null; });
	}

	private static void RemoveReference(List<Actor> InList, Actor InActor)
	{
		for (int i = InList.Count - 1; i >= 0; i--)
		{
			if (ReferenceEquals(InList[i], InActor))
			{
				InList.RemoveAt(i);
			}
		}
	}
	#endregion
}
