/*
 * A timed visual effect that gives itself a Moveable positioned from its transform, passing
 * m_trackPlayerMovement as InitValues' ResetPosition flag. Its life timer restarts on Initialize
 * and on each spawn. When it runs out, the effect goes back to the "FX" pool if it came from the
 * pool, or is destroyed otherwise.
 */
using UnityEngine;

public class FX : Actor 
{
	private float m_lifeTimer = 0.0f;
	public float m_lifeTime = 3.0f;
	/// <summary>
	/// Set only in OnSpawned, so an instance that was never spawned from a pool is destroyed rather
	/// than despawned.
	/// </summary>
	private bool m_useSpawnPool = false;
    public bool m_trackPlayerMovement = true;

    public override void Initialize()
    {
		base.Initialize();

        if (Moveable == null)
        {
            Moveable = gameObject.AddComponent<Moveable>();
        }
		
        Moveable.InitValues(gameObject.transform.position.x, gameObject.transform.position.y, m_trackPlayerMovement);
        m_lifeTimer = m_lifeTime;
   	}

    public override void OnSpawned()
    {
        base.OnSpawned();

        m_lifeTimer = m_lifeTime;

        if (Moveable == null)
        {
            Moveable = gameObject.AddComponent<Moveable>();
        }

        Moveable.InitValues(gameObject.transform.position.x, gameObject.transform.position.y, m_trackPlayerMovement);
        m_useSpawnPool = true;
    }

    public override void Despawn()
    {
        base.Despawn();
        SharedData.Despawn(gameObject.transform, "FX");
    }

	public override void OnDespawned()
	{
		base.OnDespawned();
	}
	
    public override void Heartbeat()
	{
        base.Heartbeat();
		
		// With m_lifeTime 3 the effect ends on the first frame after about 3 s of deltaTime; a
		// lifetime of zero or less never ends it.
		if (m_lifeTimer > 0.0f)
		{
			m_lifeTimer -= Time.deltaTime;
			
			if (m_lifeTimer <= 0.0f)
			{
                if (m_useSpawnPool)
                {
                    Despawn();
                }
                else
                {
				    Destroy(gameObject);
                }
			}
		}
    }
}
