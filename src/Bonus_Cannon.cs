/*
 * Cannon pickup that captures the player, swings its barrel, then fires the player off. On enter
 * the player is made inactive and parented to the cannon at its origin. Heartbeat then eases
 * m_rotator from m_lerpFrom toward m_lerpTo for m_lerpTime seconds. When that timer runs out,
 * Heartbeat spawns the shot effect, unparents and reactivates the player, and sets a CANNON jump.
 * OnSpawned resets the barrel angle, the attached flag and the timer for reuse.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus_Cannon : Bonus
{
	public string m_rotatorName;
	public GameObject m_prefabShootFX;

	public Transform m_rotator;
	private bool m_playerAttached;

	/// <summary>
	/// Counts down from m_lerpTime while the player is attached. Once it reaches zero the shot has
	/// fired, and nothing more happens until OnSpawned refills it.
	/// </summary>
	private float m_lerpTimer = 1.5f;
	private float m_lerpTime = 1.5f;
	private Vector3 m_lerpTo = new Vector3(0f, 0f, 0f);
	private Vector3 m_lerpFrom = new Vector3(270f, 0f, 0f);

	public override void Awake()
	{
		base.Awake();

		m_rotator = m_spawnedModel.transform.FindChildByName(m_rotatorName, true);
		m_rotator.localEulerAngles = m_lerpFrom;
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		if (m_playerAttached)
		{
			if (m_lerpTimer > 0f)
			{
				Quaternion toRot = Quaternion.Euler(m_lerpTo);
				// Lerping from the current rotation by deltaTime each frame eases in: at 60 fps it
				// closes about 1/60 of the remaining angle per frame, so the barrel need not fully
				// reach m_lerpTo within 1.5 seconds.
				m_rotator.rotation = Quaternion.Lerp(m_rotator.rotation, toRot, Time.deltaTime);
				m_lerpTimer -= Time.deltaTime;

				if (m_lerpTimer <= 0f)
				{
					GameObject shootFX = SharedData.Instance(m_prefabShootFX) as GameObject;
					shootFX.transform.parent = gameObject.transform;
					shootFX.transform.SetLayer(gameObject.layer);
					shootFX.transform.localPosition = SharedData.Zero;
					shootFX.transform.localRotation = SharedData.Identity;

					Core.GameManager.ObjectManager.Player.transform.parent = null;
					// The player takes the cannon's x, so the launch starts from the barrel's
					// column after unparenting.
					Core.GameManager.ObjectManager.Player.UpdateX(gameObject.transform.position.x);
					Core.GameManager.ObjectManager.Player.transform.rotation = SharedData.Identity;
					Core.GameManager.ObjectManager.Player.SetActivePlayer(true, true);
					Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.CANNON, m_jumpMultiplier, m_jumpAccelMultiplier);

					AudioController.Play("Bonus Cannon - Fire");
					Core.GameManager.ObjectManager.Player.AddCannons();
				}
			}
		}
	}

	public override void CollidingEnter()
	{
		base.CollidingEnter();

		// An invincible player that cannot jump passes through; the base landing logic has already
		// run by this point.
		if (Core.GameManager.ObjectManager.Player.Invincible && !Core.GameManager.ObjectManager.Player.CanJumpFlag)
		{
			return;
		}

		// Any bonus already carried is dropped through its Fall before the cannon takes the
		// player.
		if (Core.GameManager.ObjectManager.Player.AttachedBonus != null)
		{
			Core.GameManager.ObjectManager.Player.AttachedBonus.Fall();
			Core.GameManager.ObjectManager.Player.AttachedBonus = null;
		}

		Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
		Core.GameManager.ObjectManager.Player.SetActivePlayer(false, false);

		Core.GameManager.ObjectManager.Player.transform.parent = gameObject.transform;
		Core.GameManager.ObjectManager.Player.transform.localPosition = SharedData.Zero;
		Core.GameManager.ObjectManager.Player.transform.localRotation = SharedData.Identity;

		m_playerAttached = true;

		Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

        AudioController.Play("Bonus Cannon - Servo");
	}

	public override void OnSpawned()
	{
		base.OnSpawned();

		m_rotator.localEulerAngles = m_lerpFrom;
		m_playerAttached = false;
		m_lerpTimer = m_lerpTime;
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		m_rotator.localEulerAngles = m_lerpFrom;
	}

	public override void Fall()
	{
		base.Fall();

		Core.GameManager.ObjectManager.Player.SetActivePlayer(true, true);
		Despawn();
		Core.GameManager.ObjectManager.Player.AttachedBonus = null;
	}
}
