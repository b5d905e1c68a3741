/*
 * Fan pickup that spins its blades every frame and, on contact, resets the player's momentum and
 * sets a FAN jump. Its looping sound starts on the first frame any renderer is visible and fades
 * out on despawn.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus_Fan : Bonus
{
	public Transform m_blades;
	public string m_bladesRotator;

	private AudioObject m_movingAudio;
	private float m_bladeSpeed = 750f;
	private bool m_audioPlayed;

	public override void Initialize()
	{
		base.Initialize();

		m_blades = gameObject.transform.FindChildByName(m_bladesRotator);
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		// At the default 750 degrees per second about the up axis, the blades make a little over
		// two turns per second.
		m_blades.Rotate(Vector3.up * Time.deltaTime * m_bladeSpeed);

        // Audio starts once per spawn, because m_movingAudio stays set until OnDespawned clears
        // it.
        if (m_movingAudio == null)
        {
            if (SharedData.IsVisible(m_renderers))
            {
                m_movingAudio = SharedData.PlayAudio("Fan");
            }
        }
	}

	public override void CollidingEnter()
	{
		base.CollidingEnter();

		if (Core.GameManager.ObjectManager.Player.Invincible && !Core.GameManager.ObjectManager.Player.CanJumpFlag)
		{
			return;
		}

		Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
		Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.FAN, m_jumpMultiplier, m_jumpAccelMultiplier);
		Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

		Core.GameManager.ObjectManager.Player.AddFans();
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		if (m_movingAudio != null)
		{
			m_movingAudio.FadeOut(1f);
			// Cleared so the fan, spawned again from its pool, starts its sound again.
			m_movingAudio = null;
		}
	}
}
