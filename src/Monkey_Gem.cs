/*
 * A holder that carries a Bonus_Gem in the monkey's hand. InitGem saves the gem's width and height
 * and sets both to zero, and Throw restores them, after which Heartbeat tells the gem to move to
 * the player at m_throwSpeed. The gem is despawned when the 7 s lifetime runs out or its renderers
 * leave the screen. The holder destroys itself whenever the gem is null or inactive.
 */
using UnityEngine;

public class Monkey_Gem : CollidingActor 
{
    public Bonus_Gem m_gemAttached = null;
    public float m_throwSpeed = 5.0f;

    private float m_priorWidth = 0.0f;
    private float m_priorHeight = 0.0f;

    private bool m_renderersSet = false;

    private bool m_thrown = false;

    private float m_lifetime = 7.0f;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        // A holder whose gem is gone or back in its pool goes before it touches the gem again.
        if (m_gemAttached == null || !m_gemAttached.gameObject.activeInHierarchy)
        {
            Destroy(gameObject);
            return;
        }

        // Renderers are collected on the first heartbeat, after SpawnGem has parented the gem
        // under this holder.
        if (!m_renderersSet)
        {
            m_renderers = gameObject.GetComponentsInChildren<Renderer>();
            m_renderersSet = true;
        }

        // Called again whenever the gem is not already moving to the player.
        if (m_thrown && !m_gemAttached.MovingToPlayer)
        {
            m_gemAttached.MoveToPlayer(true, m_throwSpeed);
        }

        if (m_lifetime > 0.0f)
        { 
            m_lifetime -= Time.deltaTime;

            // Visibility is checked only while lifetime remains, and either condition sends the
            // gem back to its pool.
            if (m_lifetime <= 0.0f || !SharedData.IsVisible(m_renderers))
            {
                m_gemAttached.Despawn();
            }
        }

        // Checked again so a gem despawned just above removes the holder in the same frame.
        if (m_gemAttached == null || !m_gemAttached.gameObject.activeInHierarchy)
        {
            Destroy(gameObject);
        }
    }

    public void InitGem()
    {
        // Nonzero guards keep an earlier saved size from being overwritten with zero if the gem is
        // already shrunk.
        if (m_gemAttached.m_width != 0.0f)
        {
            m_priorWidth = m_gemAttached.m_width;
        }

        if (m_gemAttached.m_height != 0.0f)
        {
            m_priorHeight = m_gemAttached.m_height;
        }

        m_gemAttached.SetWidth(0.0f);
        m_gemAttached.SetHeight(0.0f);
    }

    public override void OnSpawned()
    {
        base.OnSpawned();
        m_thrown = false;
    }

    public void Throw()
    {
        m_gemAttached.SetWidth(m_priorWidth);
        m_gemAttached.SetHeight(m_priorHeight);

        m_thrown = true;
    }
}
