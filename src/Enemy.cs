/*
 * An enemy actor that stays inert until its renderers are on screen, then spawns a portal effect
 * at its position, plays a one-shot spawn-in clip and starts a looping idle sound. After that clip
 * ends, each heartbeat damages the player once per contact and, if SetCanShoot gave it an
 * interval, fires projectiles that alternate left and right. m_portingIn limits PortalIn to one
 * call per spawn. OnSpawned clears the audio and portal handles, while OnDespawned clears the
 * attack, porting and shooting state, so a pooled enemy starts fresh. An enemy that is off screen
 * below y 0 returns itself to the "Enemies" pool.
 */
using UnityEngine;

public class Enemy : CollidingActor 
{
    /// <summary>
    /// Seconds left until the next shot; zero means this enemy does not shoot.
    /// </summary>
    private float m_shootTimer = 0.0f;
    /// <summary>
    /// Reload interval copied back into m_shootTimer after every shot.
    /// </summary>
    private float m_shootTime = 0.0f;
	private float m_projectileSpeed = 0.0f;
    /// <summary>
    /// Direction of the next shot, flipped after each one.
    /// </summary>
    private bool m_shootRight = false;

    private Rect m_rect = new Rect();		// The collision rectangle.
	private float m_damage = 100.0f;		// How much damage should this enemy do.

    public GameObject m_projectile = null;  // projectile prefab
	public GameObject m_canShootNotification = null;  // so player has a heads up
	
	private bool m_attack = false;			// The state of whether this enemy is trying to attack the player.
	
	public GameObject m_portalIn = null;
	private Transform m_spawnedPortalIn = null;
	private bool m_portingIn = false;

    private AudioObject m_audioIdle = null;
    private AudioObject m_movingAudio = null;

    public override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Only a true InCanShoot changes anything; false leaves any earlier settings in place.
    /// </summary>
    public void SetCanShoot(bool InCanShoot, float InShootTimer, float InProjectileSpeed)
    {
        if (InCanShoot)
        {
            m_shootTime = InShootTimer;
            m_shootTimer = m_shootTime;
            m_projectileSpeed = InProjectileSpeed;

            // A roll of 50 or less makes the first shot go right; the look clip is then picked
            // from the list that goes with that direction.
            float rand = SharedData.Randomize(100.0f);
            m_shootRight = rand <= 50.0f;

            PlayLook();
        }
    }

    /// <summary>
    /// Spawns the portal from its prefab. Parenting it, zeroing its local position and then
    /// unparenting puts it exactly on the enemy's pivot while leaving it outside the enemy's
    /// hierarchy, so Heartbeat has to move it.
    /// </summary>
    private void PortalIn()
    {
        Transform newModel = SharedData.Spawn(m_portalIn.transform, gameObject.transform.position, m_portalIn.transform.rotation, "Enemies");
        newModel.parent = gameObject.transform;
        newModel.localPosition = SharedData.Zero;
        newModel.parent = null;
		
		m_spawnedPortalIn = newModel;
		
		// The spawn-in clip plays at once, and the looping look or idle clip is queued so it
		// starts only when that one-shot clip ends.
		PlayPortalIn();

        if (m_shootTimer > 0.0f)
        {
            PlayLook(true);
        }
        else
        {
            PlayIdle(true);	
        }

		// Stops Heartbeat from calling PortalIn again until OnDespawned clears it.
		m_portingIn = true;

        // Handle kept so OnDespawned can fade the intro sound.
        m_movingAudio = SharedData.PlayAudio("Phantom Intro");
    }
	
	public override void Heartbeat()
	{
        base.Heartbeat();

		bool visible = SharedData.IsVisible(m_renderers);

        GameManager GM = Core.GameManager;
        bool inAnim = false;

        // The unparented portal is moved onto the enemy every frame.
        if (m_spawnedPortalIn != null)
        {
            m_spawnedPortalIn.position = gameObject.transform.position;
        }

		// inAnim is still false here, so the check runs on every visible frame; while any spawn-in
		// clip plays, the heartbeat ends early and skips the portal, audio, contact and shooting
		// code.
		if (!inAnim && visible)
		{
			for (int i = 0; i < GM.ObjectManager.DataHolderEnemy.m_animSpawnIn.Count; i++)
			{
				string anim = GM.ObjectManager.DataHolderEnemy.m_animSpawnIn[i];
				if (AnimComponent.IsPlaying(anim))
				{
					inAnim = true;
					break;
				}
			}
		}

		// An enemy that is off screen below y 0 is despawned; above 0 it just waits.
		if (!visible)
	    {
	        if (gameObject.transform.position.y < 0.0f)
	        {
	            Despawn();
                return;
	        }
	    }

        if (inAnim)
        {
            return;
        }

		// On the first visible frame no spawn-in clip is playing yet, so PortalIn runs here and
		// starts one.
		if (visible && !m_portingIn)
		{
			PortalIn();
		}

        // Starts the idle loop once per spawn, with the electric variant for enemies that have a
        // shoot interval.
        if (visible && m_audioIdle == null)
        {
            if (m_shootTime > 0.0f)
            {
                m_audioIdle = SharedData.PlayAudio("phntmIdleElectric");
            }
            else
            {
                m_audioIdle = SharedData.PlayAudio("phntmIdle");
            }
        }

		if (!visible || !GM.ObjectManager.Player.Alive)
		{
			return;
		}

		// The warning object is shown only while a shot is pending.
		SharedData.SetActive(m_canShootNotification, m_shootTimer > 0.0f);
		
		bool playerInvincible = GM.ObjectManager.Player.Invincible;
		
		bool intersect = false;
		
		if (!playerInvincible)
		{
			intersect = SharedData.IntersectRect(GM.ObjectManager.Player.CollisionRect, CollisionRect);
		}
		
		// m_attack latches so one continuous overlap deals m_damage once: ten overlapping frames
		// give one SustainDamage call of 100. The player has to leave the rectangle before a new
		// hit can land.
		if (intersect)
		{
			if (!m_attack && !playerInvincible)
			{
				GM.ObjectManager.Player.SustainDamage(m_damage, Actor_Player.EDamageType.ENEMY);
				PlayAttack();
				m_attack = true;
			}
		}
		else
		{
			if (m_attack)
			{
				m_attack = false;
			}
		}

        // Countdown example: with m_shootTime 2, about 2 s of deltaTime brings the timer to zero
        // or below, a shot fires and the timer is set back to 2, dropping any overshoot.
        if (m_shootTimer > 0.0f)
        {
            m_shootTimer -= Time.deltaTime;

            if (m_shootTimer <= 0.0f)
            {
                // Spawn projectile
                Transform projectile = SharedData.Spawn(this.m_projectile.transform, gameObject.transform.position, SharedData.Identity, "Enemies");
                Enemy_Projectile p = projectile.gameObject.GetComponent<Enemy_Projectile>();
				
				// Logs when the pooled projectile still holds a Moveable reference; a new
				// component is added and assigned either way.
				if (p.Moveable != null)
				{
					Debug.Log(gameObject.name + " already has moveable component");
				}
				p.Moveable = p.gameObject.AddComponent<Moveable>();
                // ResetPosition true captures the current level offset, so the projectile starts
                // at the enemy's x and y and then follows level movement.
                p.Moveable.InitValues(gameObject.transform.position.x, gameObject.transform.position.y, true);
                p.m_projectileSpeed = m_projectileSpeed;

                if (m_shootRight)
                {
                    p.SetDirection(Enemy_Projectile.EDirection.RIGHT);
                }
                else
                {
                    p.SetDirection(Enemy_Projectile.EDirection.LEFT);
                }

                SharedData.PlayAudio("Phantom Fire");

                // Invert shoot direction
                m_shootRight = !m_shootRight;
                m_shootTimer = m_shootTime;
                // Switches the looping look clip to the new direction.
                PlayLook();
            }
        }
	}

    /// <summary>
    /// Plays a looping look clip; InQueue true waits for the current clip to finish instead of
    /// cutting it off.
    /// </summary>
    private void PlayLook(bool InQueue = false)
    {
        string anim = string.Empty;

        if (m_shootRight)
        {
            anim = SharedData.RandomString(Core.GameManager.ObjectManager.DataHolderEnemy.m_animLookL);
        }
        else
        {
            anim = SharedData.RandomString(Core.GameManager.ObjectManager.DataHolderEnemy.m_animLookR);
        }

        AnimComponent[anim].wrapMode = WrapMode.Loop;

        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }
    }

    /// <summary>
    /// Plays a random looping idle clip, played at once or queued as for PlayLook.
    /// </summary>
    private void PlayIdle(bool InQueue = false)
    {
        string anim = SharedData.RandomString(Core.GameManager.ObjectManager.DataHolderEnemy.m_animIdle);
        AnimComponent[anim].wrapMode = WrapMode.Loop;

        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }
    }

    /// <summary>
    /// One-shot spawn-in clip; Heartbeat checks this same list to tell when the entry has finished.
    /// </summary>
    private void PlayPortalIn(bool InQueue = false)
    {
        string anim = SharedData.RandomString(Core.GameManager.ObjectManager.DataHolderEnemy.m_animSpawnIn);
        AnimComponent[anim].wrapMode = WrapMode.Once;

        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }
    }

    /// <summary>
    /// Plays a random one-shot hit clip, at once or queued.
    /// </summary>
    private void PlayHit(bool InQueue = false)
    {
        string anim = SharedData.RandomString(Core.GameManager.ObjectManager.DataHolderEnemy.m_animHit);
        AnimComponent[anim].wrapMode = WrapMode.Once;

        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }
    }

    /// <summary>
    /// A one-shot attack clip followed by a queued idle loop, so the enemy settles back after
    /// striking.
    /// </summary>
    private void PlayAttack(bool InQueue = false)
    {
        string anim = SharedData.RandomString(Core.GameManager.ObjectManager.DataHolderEnemy.m_animAttack);
        AnimComponent[anim].wrapMode = WrapMode.Once;

        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }

        PlayIdle(true);
    }
	
	/// <summary>
	/// Clears the sound and portal handles so a reused enemy starts new ones; the shooting fields
	/// were zeroed on despawn, so SetCanShoot has to be called for each spawn.
	/// </summary>
	public override void OnSpawned()
	{
		base.OnSpawned();

        m_movingAudio = null;
        m_audioIdle = null;
		m_spawnedPortalIn = null;
	}

    /// <summary>
    /// Returns the enemy to the "Enemies" pool after the base despawn.
    /// </summary>
    public override void Despawn()
    {
        base.Despawn();
        SharedData.Despawn(gameObject.transform, "Enemies");
    }
	
	/// <summary>
	/// Removes the Moveable and resets state so the pooled object carries nothing into its next
	/// use; both sounds fade over 0.15 s and then stop.
	/// </summary>
	public override void OnDespawned()
	{
		base.OnDespawned();

        if (Moveable != null)
        {
            Destroy(Moveable);
        }

		m_attack = false;
		m_portingIn = false;
        m_shootTimer = 0.0f;
        m_shootTime = 0.0f;
        m_projectileSpeed = 0.0f;

        if (m_movingAudio != null)
        {
            m_movingAudio.stopAfterFadeOut = true;
            m_movingAudio.FadeOut(0.15f);
        }

        if (m_audioIdle != null)
        {
            m_audioIdle.stopAfterFadeOut = true;
            m_audioIdle.FadeOut(0.15f);
        }
    }
}
