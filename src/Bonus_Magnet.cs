/*
 * Magnet pickup that, once touched, rides on the player for m_lifeTime seconds and pulls nearby
 * gems in. Pickup mounts it on the player's attachment node, zeroes its collision size and starts
 * m_lifeTimer. While the timer runs, each Heartbeat sends every on-screen gem within m_range
 * toward the player at m_suckSpeed, and the magnet despawns when the timer ends. A newly picked
 * magnet despawns any earlier one held in Player.MagnetPickup, and OnDespawned clears that slot.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus_Magnet : Bonus
{
	public float m_lifeTime = 12f;
	public float m_range = 3f;
	public float m_suckSpeed = 7f;

	/// <summary>
	/// Zero means the magnet is waiting on a platform; a positive value means it is carried and
	/// counting down.
	/// </summary>
	private float m_lifeTimer;

	private bool m_attachedToPlayer;

	private Vector3 m_localScale = new Vector3(1.5f, 1.5f, 1.5f);
	private Vector3 m_attScale = new Vector3(1f, 1f, 1f);
	private Vector3 m_localPosition = new Vector3(0.028f, -0.06f, -0.14f);
	private Vector3 m_localEuler = new Vector3(301f, 232f, 115f);

	public override void Initialize()
	{
		base.Initialize();

		gameObject.transform.localScale = m_localScale;
		m_spawnedModel.GetComponent<Renderer>().material.SetColor("_RedColor", Color.white);
	}

	public override void Heartbeat()
	{
		base.Heartbeat();
		
		// With the defaults a carried magnet runs for 12 seconds, and a gem 3 units away is pulled
		// at 7 units per second.
		if (m_lifeTimer > 0f)
		{
			m_lifeTimer -= Time.deltaTime;

			// Get all gems in range and draw to player
			for (int i = 0; i < Core.GameManager.ObjectManager.LevelManager.GemsOnScreen.Count; ++i)
			{
				Bonus_Gem gem = Core.GameManager.ObjectManager.LevelManager.GemsOnScreen[i];
				float distance = Vector3.Distance(this.gameObject.transform.position, gem.transform.position);

				// Range is a 3D distance from the magnet.
				if (distance <= m_range)
				{
					// Gems already in flight are skipped, so their speed is not set again every
					// frame.
					if (!gem.MovingToPlayer)
					{
						gem.MoveToPlayer(true, m_suckSpeed);
					}
				}
			}

			// End life
			if (m_lifeTimer <= 0f)
			{
				Despawn();
			}
		}
	}

	public override void CollidingStay()
	{
		base.CollidingStay();

		// Pickup also runs on stay, so a contact that starts while the player is invincible and
		// unable to jump still picks the magnet up once that ends.
		Pickup();
	}

	public override void CollidingEnter()
	{
		base.CollidingEnter();

		Pickup();
	}

	private void Pickup()
	{
		if (Core.GameManager.ObjectManager.Player.Invincible && !Core.GameManager.ObjectManager.Player.CanJumpFlag)
		{
			return;
		}

		if (!m_attachedToPlayer)
		{
			if (Core.GameManager.ObjectManager.Player.MagnetPickup != null)
			{
				Core.GameManager.ObjectManager.Player.MagnetPickup.Despawn();
				Core.GameManager.ObjectManager.Player.MagnetPickup = null;
			}

			m_platformParent.NullAttachment();
			gameObject.transform.SetLayer(Core.GameManager.ObjectManager.Player.gameObject.layer);
			gameObject.transform.localScale = m_attScale;

			gameObject.transform.parent = Core.GameManager.ObjectManager.Player.transform.FindChildByName(m_attachmentNode);
			gameObject.transform.localPosition = m_localPosition;
			gameObject.transform.localEulerAngles = m_localEuler;

			m_platformParent.NullAttachment();
			Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

			Core.GameManager.ObjectManager.Player.AddMagnetPickups();

			// Zero size stops the carried magnet from overlapping the player again.
			SetWidth(0f);
			SetHeight(0f);
			m_lifeTimer = m_lifeTime;

			m_attachedToPlayer = true;
			Core.GameManager.ObjectManager.Player.MagnetPickup = this;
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

		if (m_attachedToPlayer)
		{
			Core.GameManager.ObjectManager.Player.MagnetPickup = null;
		}

		m_attachedToPlayer = false;
	}
}
