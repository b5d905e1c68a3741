/*
 * A portal effect that lives for its particle system's duration, or 3 s if none is assigned, then
 * despawns to the "Enemies" pool that Enemy.PortalIn spawns it from.
 */
using UnityEngine;

public class FX_Portal : Actor 
{
    public ParticleSystem m_ParticleSystem;
    private float m_delayToDeath = 0.0f;

    public override void OnSpawned()
    {
        base.OnSpawned();
        if (m_ParticleSystem != null)
        {
            m_delayToDeath = m_ParticleSystem.duration;
        }
        else
        {
            m_delayToDeath = 3.0f;
        }
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        // Once the delay falls below zero the check fails, so Despawn runs only once.
        if (m_delayToDeath >= 0.0f)
        {
            m_delayToDeath -= Time.deltaTime;
            if (m_delayToDeath <= 0.0f)
            {
                Despawn();
            }
        }
    }

    public override void Despawn()
    {
        base.Despawn();
        SharedData.Despawn(gameObject.transform, "Enemies");
    }
}
