/*
 * Jetpack pickup that, on first contact, leaves its platform, mounts on the player's attachment
 * node, turns on its loop effect, sets a JETPACK jump and registers as the player's attached
 * bonus. It stays there until Fall, which despawns it and stops its looping sound.
 * m_attachedToPlayer keeps repeat contacts from attaching it again, and OnSpawned and OnDespawned
 * clear that flag and switch the effect off.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus_Jetpack : Bonus
{
	public GameObject m_loopFX;

	private bool m_attachedToPlayer;

	private Vector3 m_localScale = new Vector3(1f, 1f, 1f);
	private Vector3 m_localPosition = new Vector3(0, -0.12f, 0.28f);
	private Vector3 m_localEuler = new Vector3(320f, 0f, 0f);

	public override void Initialize()
	{
		base.Initialize();

		gameObject.transform.localScale = m_localScale;
		m_spawnedModel.GetComponent<Renderer>().material.SetColor("_RedColor", Color.white);
	}

	public override void CollidingEnter()
	{
		base.CollidingEnter();

		if (Core.GameManager.ObjectManager.Player.Invincible && !Core.GameManager.ObjectManager.Player.CanJumpFlag)
		{
			return;
		}

		if (!m_attachedToPlayer)
		{
			m_platformParent.NullAttachment();
			// Takes the player's layer before reparenting; OnSpawned puts it back on
			// ActorGameObject.
			gameObject.transform.SetLayer(Core.GameManager.ObjectManager.Player.gameObject.layer);

			// Any bonus already carried is dropped first, so only one rides the player.
			if (Core.GameManager.ObjectManager.Player.AttachedBonus != null)
			{
				Core.GameManager.ObjectManager.Player.AttachedBonus.Fall();
				Core.GameManager.ObjectManager.Player.AttachedBonus = null;
			}

			gameObject.transform.parent = Core.GameManager.ObjectManager.Player.transform.FindChildByName(m_attachmentNode);
			gameObject.transform.localPosition = m_localPosition;
			gameObject.transform.localEulerAngles = m_localEuler;
			SharedData.SetActive(m_loopFX, true);

			Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

			Core.GameManager.ObjectManager.Player.AddJetpackPickups();

			Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
			Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.JETPACK, m_jumpMultiplier, m_jumpAccelMultiplier);
			SharedData.PlayAudio("rocketPackStart");
			SharedData.PlayAudio("rocketPackLp");

			// Fall clears this reference again.
			Core.GameManager.ObjectManager.Player.AttachedBonus = this;

			m_attachedToPlayer = true;
		}
	}

	public override void OnSpawned()
	{
		base.OnSpawned();

		gameObject.transform.SetLayer(LayerMask.NameToLayer("ActorGameObject"));
		SharedData.SetActive(m_loopFX, false);
		gameObject.transform.rotation = SharedData.Identity;
		m_spawnedModel.transform.rotation = SharedData.Identity;
		m_attachedToPlayer = false;
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		SharedData.SetActive(m_loopFX, false);
		m_attachedToPlayer = false;
		// On despawn it takes back its platform's layer.
		gameObject.transform.SetLayer(m_platformParent.gameObject.layer);
	}

	public override void Fall()
	{
		base.Fall();

		Despawn();
		Core.GameManager.ObjectManager.Player.AttachedBonus = null;

		SharedData.PlayAudio("rocketPackStop");
		SharedData.StopAudio("rocketPackLp", 0.25f);
	}
}
