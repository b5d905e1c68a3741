/*
 * A colliding actor anchored at coordinate (0, 0) through a Moveable and destroyed once level
 * movement carries it below y −5.
 */
using UnityEngine;

public class Ground : CollidingActor 
{
    public override void Initialize()
    {
        base.Initialize();
        Moveable = gameObject.AddComponent<Moveable>();
        Moveable.InitValues(0.0f, 0.0f );
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        if (Moveable.Position.y < -5.0f)
        {
            Destroy(gameObject);
        }
    }
}
