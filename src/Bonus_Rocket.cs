/*
 * Rocket pickup that the player rides. On first contact it parents itself to the player, spawns
 * launch and loop effects, sets a ROCKET jump and becomes the player's attached bonus. While
 * attached, Heartbeat tilts it from the device's tilt. Fall hands the rocket's position back to
 * the player, despawns the rocket and destroys both effects. Animation switches between idle and
 * move clips, and both are rewound on spawn.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus_Rocket : Bonus
{
	public GameObject m_prefabLoopFX;
	public GameObject m_prefabLaunchFX;

	private GameObject m_spawnedLoopFX;
	private GameObject m_spawnedLaunchFX;

	private bool m_playerAttached;
	private Transform m_fxAttach;

	public string m_animIdle;
	public string m_animMove;

    private Vector3 m_desiredEuler;

	public override void Initialize()
	{
		base.Initialize();

		// Effects attach to the fx_attach child when it exists, and otherwise to the rocket's own
		// transform.
		m_fxAttach = gameObject.transform.FindChildByName("fx_attach");
		AnimComponent.Play(m_animIdle);
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		if (m_playerAttached)
		{
            // Tilt maps to roll: Input.acceleration.x of 0.5 gives z = -22.5 degrees, and full
            // tilt of 1 gives -45. Lerping by deltaTime*5 eases toward that, closing about 8% of
            // the gap per frame at 60 fps.
            m_desiredEuler.z = (-Input.acceleration.x * 45f);
            Quaternion toQuat = Quaternion.Euler(m_desiredEuler);
            gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, toQuat, Time.deltaTime * 5f);
        }
	}

	public override void CollidingEnter()
	{
		base.CollidingEnter();

		if (Core.GameManager.ObjectManager.Player.Invincible && !Core.GameManager.ObjectManager.Player.CanJumpFlag)
		{
			return;
		}

		if (!m_playerAttached)
		{
			if (Core.GameManager.ObjectManager.Player.AttachedBonus != null)
			{
				Core.GameManager.ObjectManager.Player.AttachedBonus.Fall();
				Core.GameManager.ObjectManager.Player.AttachedBonus = null;
			}

			gameObject.transform.parent = Core.GameManager.ObjectManager.Player.transform;
			gameObject.transform.localPosition = SharedData.Zero;
			Core.GameManager.ObjectManager.Player.SetActivePlayer(false, true);

			Transform attachTo = gameObject.transform;
			if (m_fxAttach != null)
			{
				attachTo = m_fxAttach;
			}

			m_spawnedLaunchFX = SharedData.Instance(m_prefabLaunchFX) as GameObject;
			m_spawnedLaunchFX.transform.parent = attachTo;
			m_spawnedLaunchFX.transform.SetLayer(gameObject.layer);
			m_spawnedLaunchFX.transform.localPosition = SharedData.Zero;
			m_spawnedLaunchFX.transform.localRotation = SharedData.Identity;

			m_spawnedLoopFX = SharedData.Instance(m_prefabLoopFX) as GameObject;
			m_spawnedLoopFX.transform.parent = attachTo;
			m_spawnedLoopFX.transform.SetLayer(gameObject.layer);
			m_spawnedLoopFX.transform.localPosition = SharedData.Zero;
			// The loop effect takes the prefab's rotation as its local rotation, unlike the launch
			// effect, which is set to identity.
			m_spawnedLoopFX.transform.localRotation = m_prefabLoopFX.transform.rotation;

			Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
			Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.ROCKET, m_jumpMultiplier, m_jumpAccelMultiplier);
			Core.GameManager.ObjectManager.Player.AttachedBonus = this;

			m_platformParent.NullAttachment();
			AnimComponent.Play(m_animMove);

			Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

			Core.GameManager.ObjectManager.Player.AddRockets();

			SharedData.PlayAudio("rocketShipStart");
			SharedData.PlayAudio("rocketShipLp");

			m_playerAttached = true;
		}
	}

	public override void OnSpawned()
	{
		base.OnSpawned();

		if (AnimComponent != null)
		{
			// Rewinding both clips makes a reused rocket start its animations from the beginning.
			AnimComponent[m_animIdle].time = 0f;
			AnimComponent[m_animMove].time = 0f;

			AnimComponent.Play(m_animIdle);
		}

        m_desiredEuler = SharedData.Zero;
		gameObject.transform.rotation = SharedData.Identity;
		m_spawnedModel.transform.rotation = SharedData.Identity;

		m_playerAttached = false;
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		m_playerAttached = false;
	}

	public override void Fall()
	{
		base.Fall();

		Core.GameManager.ObjectManager.Player.SetActivePlayer(true, true);
		// The rocket's x and y are copied to the player before despawning, so the player carries
		// on from where the rocket was.
		Core.GameManager.ObjectManager.Player.UpdateX(gameObject.transform.position.x);
		Core.GameManager.ObjectManager.Player.UpdateY(gameObject.transform.position.y);
		Despawn();
		Core.GameManager.ObjectManager.Player.AttachedBonus = null;

		// Both effects were instantiated per ride in CollidingEnter, so they are destroyed here.
		GameObject.Destroy(m_spawnedLoopFX);
		GameObject.Destroy(m_spawnedLaunchFX);

		SharedData.StopAudio("rocketShipLp", 0.25f);
		SharedData.PlayAudio("rocketShipStop");
	}
}
