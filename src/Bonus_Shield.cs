/*
 * Shield pickup that rides on the player for m_lifeTime seconds and then despawns. Pickup runs on
 * both contact enter and stay. It mounts the shield on the player's attachment node at a fixed
 * offset, zeroes its collision size, starts the timer and stores it in Player.ShieldPickup,
 * despawning any earlier shield there first. OnSpawned restores a 1 by 1 collision size and the
 * actor layer, and OnDespawned clears the player's reference only if this shield held it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus_Shield : Bonus
{
	public float m_lifeTime = 12f;

	/// <summary>
	/// Zero while the shield waits on a platform; with the default it counts down 12 seconds once
	/// carried.
	/// </summary>
	private float m_lifeTimer;

	private bool m_attachedToPlayer;

	private Vector3 m_localScale = new Vector3(1f, 1f, 1f);
	private Vector3 m_localPosition = new Vector3(-0.076f, -0.027f, -0.028f);
	private Vector3 m_localEuler = new Vector3(39f, 73f, 40f);

	public override void Initialize()
	{
		base.Initialize();

		gameObject.transform.localScale = m_localScale;
		m_spawnedModel.GetComponent<Renderer>().material.SetColor("_RedColor", Color.white);
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		if (m_lifeTimer > 0f)
		{
			m_lifeTimer -= Time.deltaTime;
			
			if (m_lifeTimer <= 0f)
			{
				Despawn();
			}
		}
	}

	public override void CollidingStay()
	{
		base.CollidingStay();

		Pickup();
	}

	public override void CollidingEnter()
	{
		base.CollidingEnter();

		Pickup();
	}

	private void Pickup()
	{
		// This is checked on every stay frame, so a blocked pickup succeeds once the player can
		// jump again or stops being invincible.
		if (Core.GameManager.ObjectManager.Player.Invincible && !Core.GameManager.ObjectManager.Player.CanJumpFlag)
		{
			return;
		}

		if (!m_attachedToPlayer)
		{
			if (Core.GameManager.ObjectManager.Player.ShieldPickup != null)
			{
				Core.GameManager.ObjectManager.Player.ShieldPickup.Despawn();
				Core.GameManager.ObjectManager.Player.ShieldPickup = null;
			}

			m_platformParent.NullAttachment();
			gameObject.transform.SetLayer(Core.GameManager.ObjectManager.Player.gameObject.layer);
			Debug.Log("Touched: " + transform.gameObject.name);
			gameObject.transform.localScale = m_localScale;

			gameObject.transform.parent = Core.GameManager.ObjectManager.Player.transform.FindChildByName(m_attachmentNode);
			gameObject.transform.localPosition = m_localPosition;
			gameObject.transform.localEulerAngles = m_localEuler;

			Core.GameManager.ObjectManager.Player.AddShieldPickups();

			// Zero size keeps the carried shield from colliding with the player while attached.
			SetWidth(0f);
			SetHeight(0f);
			m_lifeTimer = m_lifeTime;
			Core.GameManager.ObjectManager.Player.ShieldPickup = this;

			m_attachedToPlayer = true;
		}
	}

	public override void OnSpawned()
	{
		base.OnSpawned();

		gameObject.transform.SetLayer(LayerMask.NameToLayer("ActorGameObject"));

		gameObject.transform.rotation = SharedData.Identity;
		m_spawnedModel.transform.rotation = SharedData.Identity;
		SetWidth(1f);
		SetHeight(1f);

		m_lifeTimer = 0f;
		m_attachedToPlayer = false;
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		// This is guarded so a shield that was never picked up does not clear another shield the
		// player holds.
		if (m_attachedToPlayer)
		{
			Core.GameManager.ObjectManager.Player.ShieldPickup = null;
		}

		m_attachedToPlayer = false;
	}
}
