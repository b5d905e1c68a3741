/*
 * Trampoline pickup that, when the player lands on it while falling, plays a one-shot bounce clip,
 * queues the looping idle clip again and sets a TRAMPOLINE jump.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus_Trampoline : Bonus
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

	public override void LandOn()
	{
		base.LandOn();

		AnimComponent.Play(m_animJump);
		AnimComponent.CrossFadeQueued(m_animIdle);

		Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
		Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.TRAMPOLINE, m_jumpMultiplier, m_jumpAccelMultiplier);
		Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

		Core.GameManager.ObjectManager.Player.AddTrampolines();
	}
}
