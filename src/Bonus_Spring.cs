/*
 * Spring pickup whose LandOn plays a one-shot jump clip, crossfades back to the looping idle clip,
 * resets the player's momentum and sets a SPRING jump. It acts only when the player lands on it
 * while falling.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus_Spring : Bonus
{
	public string m_animIdle;
	public string m_animJump;

	public override void Initialize()
	{
		base.Initialize();

		AnimComponent[m_animIdle].wrapMode = WrapMode.Loop;
		AnimComponent[m_animJump].wrapMode = WrapMode.Once;

		AnimComponent.Play(m_animIdle);
	}

	public override void Heartbeat()
	{
		base.Heartbeat();
	}

	public override void LandOn()
	{
		base.LandOn();

		AnimComponent.Play(m_animJump);
		AnimComponent.CrossFadeQueued(m_animIdle);

		Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
		Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.SPRING, m_jumpMultiplier, m_jumpAccelMultiplier);
		Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

		Core.GameManager.ObjectManager.Player.AddSprings();
	}
}
