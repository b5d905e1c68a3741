/*
 * Collectible gem that adds m_value to the level's gem tally and to the stat manager on contact,
 * then despawns. While spawned it sits in the level's GemsOnScreen list, which Bonus_Magnet scans.
 * MoveToPlayer detaches it from its platform so it can fly at the player, turning to face them
 * each frame. Despawning restores a 1 by 1 collision size.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Bonus_Gem : Bonus
{
	public enum EType
	{
		RED,
		BLUE,
		GREEN,
		PURPLE,
		GOLD
	};
	
	private bool m_isMovingToPlayer = false;
	public bool MovingToPlayer
	{
		get { return m_isMovingToPlayer; }
	}

	public GameObject m_fx;
	public GameObject m_fxTrail;
	public GameObject m_fxPickedUp;
	public string m_audio;

	public int m_value = 0;
	private float m_initWidth;
	private float m_initHeight;
	private float m_suckSpeed = 5f;

	public override void Initialize()
	{
		base.Initialize();

		m_initWidth = 1f;
		m_initHeight = 1f;

		m_isMovingToPlayer = false;
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		if (m_isMovingToPlayer)
		{
			// It moves along its own forward axis before re-aiming, so the path curves after the
			// player's current position at m_suckSpeed units per second.
			this.gameObject.transform.Translate(Vector3.forward * Time.deltaTime * m_suckSpeed);
			this.gameObject.transform.LookAt(Core.GameManager.ObjectManager.Player.transform.position);
		}

		m_spawnedModel.transform.Rotate(Vector3.up * Time.deltaTime * 150f);
	}

	/// <summary>
	/// Passing false despawns the gem at once rather than merely stopping it.
	/// </summary>
	public void MoveToPlayer(bool InMoveToPlayer, float InSuckSpeed = 5f)
	{
		if (InMoveToPlayer)
		{
			if (m_platformParent != null)
			{
				m_platformParent.NullAttachment();
				m_platformParent = null;
			}

			if (this.gameObject.transform.parent != null)
			{
				this.gameObject.transform.parent = null;
			}
		}
		else
		{
			Despawn();
		}

		m_suckSpeed = InSuckSpeed;
		m_isMovingToPlayer = InMoveToPlayer;
	}

	public override void CollidingEnter()
	{
		base.CollidingEnter();

		// Collection has no invincibility check, unlike the jump bonuses.
		SharedData.PlayAudio(m_audio);
        Core.GameManager.ObjectManager.LevelManager.GemsGained += m_value;

        Core.StatManager.ExternalAddGems(m_value);
        Despawn();
	}

	public override void OnSpawned()
	{
		base.OnSpawned();

		m_isMovingToPlayer = false;
		Core.GameManager.ObjectManager.LevelManager.GemsOnScreen.Add(this);
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		Core.GameManager.ObjectManager.LevelManager.GemsOnScreen.Remove(this);

		SetWidth(m_initWidth);
		SetHeight(m_initHeight);
	}
}
