/*
 * Base for pickups that act when the player's collision rectangle overlaps their own. Each
 * Heartbeat tests the overlap and turns it into enter, stay and exit calls, tracked by
 * m_colliding. Enter and stay both go through Landing, which fires LandOn once per contact and
 * only while the player is falling. Spawning and despawning add the instance to, and remove it
 * from, the level's on-screen bonus list, and despawning clears both flags so a pooled instance
 * starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus : CollidingActor
{
	public enum EType
	{
		SPRING,
		FAN,
		TRAMPOLINE,
		CANNON,
		ROCKET,
		MAGNET,
		JETPACK,
		SHIELD
	};

	private bool m_colliding;
	private bool m_landing;

	public int m_id;
	public int m_jumpMultiplier;
	public EType m_type;
	public Platform m_platformParent;
	public float m_jumpAccelMultiplier = 1.0f;

	// Attachment stuff
	public Vector3 m_posOffset;
	public Vector3 m_rotOffset;
	public string m_attachmentNode;

	public override void Heartbeat()
	{
		base.Heartbeat();

		// With the player at zero health nothing is triggered, and the enter/stay/exit state is
		// left unchanged.
		if (Core.GameManager.ObjectManager.Player.Health <= 0f)
		{
			return;
		}

		bool colliding = SharedData.IntersectRect(Core.GameManager.ObjectManager.Player.CollisionRect, this.CollisionRect);

		if (colliding)
		{
			if (!m_colliding)
			{
				CollidingEnter();
				m_colliding = true;
			}

			CollidingStay();
		}
		else
		{
			if (m_colliding)
			{
				CollidingExit();
				m_colliding = false;
			}
		}
	}

	/// <summary>
	/// m_landing latches after the first falling contact, so LandOn runs once per overlap until
	/// CollidingExit clears it. Touching while rising does not latch, so a later falling frame in
	/// the same overlap still lands.
	/// </summary>
	private void Landing()
	{
		if (!m_landing)
		{
			if (Core.GameManager.ObjectManager.Player.Falling)
			{
				LandOn();
				m_landing = true;
			}
		}
	}

	public virtual void CollidingStay()
	{
		Landing();
	}

	public virtual void CollidingEnter()
	{
		Landing();
	}

	public virtual void CollidingExit()
	{
		m_landing = false;
	}

	public virtual void LandOn()
	{
		// Do 'landed' stuff
	}

	public virtual void Fall()
	{
		// Do fall stuff    
	}

	public override void OnSpawned()
	{
		base.OnSpawned();

		Core.GameManager.ObjectManager.LevelManager.BonusesOnScreen.Add(this);
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		if (this.Moveable != null)
		{
			Destroy(this.Moveable);
		}
		m_colliding = false;
		m_landing = false;

		Core.GameManager.ObjectManager.LevelManager.BonusesOnScreen.Remove(this);
	}
    
	public override void Despawn()
	{
		base.Despawn();

		// Passes the transform to SharedData.Despawn under the "Pickups" group name.
		SharedData.Despawn(gameObject.transform, "Pickups");
	}
}
