/*
 * A projectile that moves along one axis each heartbeat by changing its Moveable coordinates at
 * m_projectileSpeed units per second. It damages the player on contact and despawns to the
 * "Enemies" pool on a hit or once its 3 s lifetime runs out. A Moveable must be assigned and
 * SetDirection called before it moves, as Enemy does. While the direction is NONE it neither
 * moves, collides nor ages.
 */
using UnityEngine;

public class Enemy_Projectile : CollidingActor 
{
    public enum EDirection
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT,
    }

	public GameObject m_fxEndEvent = null;
    private EDirection m_direction = EDirection.NONE;

    private Vector3 m_dir = new Vector3();
	public float m_damage = 100.0f;
    public float m_projectileSpeed = 3.0f;

	/// <summary>
	/// Remaining life in seconds, reset on every spawn because instances are pooled.
	/// </summary>
	private float m_lifeTime = 3.0f;

    public override void OnSpawned()
    {
        base.OnSpawned();
        m_lifeTime = 3.0f;
    }

    public void SetDirection(EDirection InDirection)
    { 
        m_direction = InDirection;
    }

    public override void Heartbeat()
	{
        base.Heartbeat();

        // The early return also skips the lifetime countdown, so an undirected projectile stays
        // until something else despawns it.
        if (m_direction == EDirection.NONE)
        {
            return;
        }

        // Example: at speed 3 and a 0.02 s frame, the projectile moves 0.06 units.
        switch (m_direction)
        {
            case EDirection.UP :
                // Speed is in units per second.
                Moveable.CoordY += m_projectileSpeed * Time.deltaTime;
                break;
            case EDirection.DOWN:
                Moveable.CoordY -= m_projectileSpeed * Time.deltaTime;
                break;
            case EDirection.LEFT:
                Moveable.CoordX -= m_projectileSpeed * Time.deltaTime;
                break;
            case EDirection.RIGHT:
                Moveable.CoordX += m_projectileSpeed * Time.deltaTime;
                break;
        }
		
		// Check against the player
		GameManager GM = Core.GameManager;
		bool playerInvincible = GM.ObjectManager.Player.Invincible;
		
		bool intersect = false;
		
		if (!playerInvincible)
		{
			intersect = SharedData.IntersectRect(GM.ObjectManager.Player.CollisionRect, CollisionRect);
		}
		
		// A hit costs the player m_damage of the projectile type, then plays the hit sound and
		// spawns the end effect before despawning.
		if (intersect)
		{
			GM.ObjectManager.Player.SustainDamage(m_damage, Actor_Player.EDamageType.PROJECTILE);
            SharedData.PlayAudio("Phantom Projectile Hit");
			SharedData.Instance(m_fxEndEvent, gameObject.transform.position, SharedData.Identity);
			Despawn();
		}

        // Counts down only while positive; the frame that reaches zero or below despawns the
        // projectile.
        if (m_lifeTime > 0.0f)
        {
            m_lifeTime -= Time.deltaTime;
            
            if (m_lifeTime <= 0.0f)
            {
                Despawn();
            }
        }
	}

    /// <summary>
    /// Destroys the Moveable so a reused projectile gets a fresh one from the enemy that fires it.
    /// </summary>
    public override void Despawn()
    {
        base.Despawn();

        Moveable m = gameObject.GetComponent<Moveable>();

        if (m != null)
        {
            Destroy(m);
        }

        SharedData.Despawn(gameObject.transform, "Enemies");
    }

    public override void OnDespawned()
    {
        base.OnDespawned();
    }
}
