/*
 * Drives the player character: shop-menu idle animations while in the menu, then the jump-and-fall
 * loop during gameplay, plus damage, death, revive and end-of-run stats. StartGame arms a
 * countdown equal to the start animation's length; Heartbeat counts it down, fires the opening
 * jump or powerup, then runs GameFunctions each frame while control is enabled and the state is
 * GAMEPLAY. GameFunctions calls Move, Controls, ResetPosition, SetRotation and SetPosition in that
 * order, so the transform is written once per frame from the fields the earlier steps updated.
 * SetJump starts a rising phase, Move flips to falling when vertical speed runs out, and landing
 * on a jumpable collider calls SetJump again. SustainDamage reduces health; reaching zero starts
 * DeathRoutine, and Revive restores health and jumps again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Actor_Player : CollidingActor
{
  public enum Jump
  {
    NONE,
    NORMAL,
    SPRING,
    FAN,
    TRAMPOLINE,
    CANNON,
    ROCKET,
    REVIVE,
    JETPACK
  };

  public enum EDamageType
  {
    FALLING,
    ENEMY,
    PROJECTILE,
    GAMEMODE
  }

  public enum EScreenProgress
  {
    UNASSIGNED,
    REVIVE,
    SUMMARY,
    JOEY_UNLOCKED,
    JOEY_TRANSFERED,
    LOGIN,
    LEADERBOARD,
    CREDENTIALS
  }

  /// <summary>
  /// Set to 1 or -1 by SetRotation from the sign of the frame's horizontal move; stays at its last
  /// value inside the small dead zone.
  /// </summary>
  float m_facing;
  public float Facing { get { return m_facing; } }
  public AnimalObject m_animalObject;
  public FX m_fxJump;
  public FX m_fxDestruct;
  public FX m_fxDeath;
  public FX m_fxImpact;
  public FX m_fxImpactEnemy;
  public FX m_fxImpactProjectile;
  public FX m_fxArmor;
  public FX m_fxShieldHitTiny;
  public FX m_fxShieldHitSmall;
  public FX m_fxShieldHit;
  public FX m_fxShieldHitLarge;
  public FX m_fxShieldHitGiant;
  public ParticleSystem m_fxInvincible;

  /// <summary>
  /// Set by StartGame and not cleared anywhere in this class.
  /// </summary>
  bool m_inGamePlay = false;
  public bool InGamePlay { get { return m_inGamePlay; } }
  bool m_usedJetpack;
  bool m_usedMagnet;
  bool m_usedShield;


  EScreenProgress m_screenProgress;
  public EScreenProgress ScreenProgress { get { return m_screenProgress; } set { m_screenProgress = value; } }
  bool m_isVisible;
  bool m_controlEnabled = false;
  bool m_rotate = false;
  public bool Rotate { get { return m_rotate; } set { m_rotate = value; } }
  bool m_invincible;
  public bool Invincible { get { return m_invincible; } }
  bool m_falling = false;
  public bool Falling { get { return m_falling; } }
  /// <summary>
  /// True means the falling phase and false the rising phase: ResetMomentum clears it when a jump
  /// starts, and Move sets it again once vertical speed drops to zero or below.
  /// </summary>
  bool m_jumpFlag = true;
  public bool CanJumpFlag { get { return m_jumpFlag; } }
  bool m_alive = true;
  public bool Alive { get { return m_alive; } }

  /// <summary>
  /// Counts down only in GEMS mode; reaching zero deals a GAMEMODE hit.
  /// </summary>
  ObscuredFloat m_timeRemaining;
  public ObscuredFloat TimeRemaining { get { return m_timeRemaining; } set { m_timeRemaining = value; } }
  ObscuredFloat m_surviveTime;
  public ObscuredFloat SurviveTime { get { return m_surviveTime; } }
  /// <summary>
  /// Seconds left of the start animation. While positive, gameplay functions do not run.
  /// </summary>
  float m_startTimer;

  float m_health = 100.0f;
  public float Health { get { return m_health; } }
  float m_healthMax = 100.0f;

  float m_resetPositionLeftX;
  float m_resetPositionRightX;

  float m_positionX;
  float m_positionY;

  float m_accelX;
  float m_accelY;

  /// <summary>
  /// Gravity build-up per second after the jump apex is passed (rising phase), with no cap.
  /// </summary>
  float m_gravityAccel = 70.0f;
  /// <summary>
  /// Gravity build-up per second while falling, capped at 8 by GetGravity.
  /// </summary>
  float m_gravityAccelPos = 10.0f;

  /// <summary>
  /// Shared by both phases and reset to zero by ResetMomentum and when the rise turns into a fall.
  /// </summary>
  float m_gravity;

  float m_moveHorizontalSpeed = 12.0f;
  float m_currentJumpHeight;
  // Height jumped.
  public float CurrentJumpHeight { get { return m_currentJumpHeight; } }

  float m_currentJumpApex;
  // Height to stop gaining acceleration.
  public float CurrentJumpApex { get { return m_currentJumpApex; } }
  /// <summary>
  /// Initial upward speed given to m_accelY by SetJumpAccel; it also sets how fast a dead player
  /// drops.
  /// </summary>
  float m_accelMultiplier;
  public float JumpMove { get { return m_jumpMove; } }
  float m_jumpMove = 3; // Height from base to force jumping.
  /// <summary>
  /// Copied into m_currentJumpApex each rising frame; gravity only starts reducing m_accelY once
  /// m_currentJumpHeight passes it.
  /// </summary>
  int m_jumpHeight;
  /// <summary>
  /// Y rotations the model turns toward when moving right or left, reached by a Lerp in
  /// SetRotation.
  /// </summary>
  Vector3 m_eulerRight = new Vector3(0.0f, 330.0f, 0.0f);
  Vector3 m_eulerLeft = new Vector3(0.0f, 120.0f, 0.0f);
  Vector3 m_revivePosition;
  Vector3 m_desiredEuler;
  Platform m_currentPlatform;
  int m_layerPlayer;

  /// <summary>
  /// Index of the last shop idle picked, so PlayShopIdleAnim can avoid repeating it.
  /// </summary>
  int m_priorIdleIdx;

  /// <summary>
  /// Per-run usage counters, each raised by its Add method and passed to the stat calls in
  /// SaveStats.
  /// </summary>
  ObscuredInt m_revives;
  ObscuredInt m_fans;
  ObscuredInt m_springs;
  ObscuredInt m_trampolines;
  ObscuredInt m_cannons;
  ObscuredInt m_rockets;
  ObscuredInt m_jetpacks;
  ObscuredInt m_shields;
  ObscuredInt m_magnets;
  ObscuredInt m_jetpackPickups;
  ObscuredInt m_shieldPickups;
  ObscuredInt m_magnetPickups;

  Powerup_Jetpack m_jetpack;
  public Powerup_Jetpack Jetpack { get { return m_jetpack; } }
  Powerup_Shield m_shield;
  public Powerup_Shield Shield { get { return m_shield; } }
  Powerup_Magnet m_magnet;
  public Powerup_Magnet Magnet { get { return m_magnet; } }
  Bonus_Shield m_shieldPickup;
  public Bonus_Shield ShieldPickup { get { return m_shieldPickup; } set { m_shieldPickup = value; } }
  Bonus_Magnet m_magnetPickup;
  public Bonus_Magnet MagnetPickup { get { return m_magnetPickup; } set { m_magnetPickup = value; } }

  public GameObject m_balloon;
  public GameObject m_fxBalloonPop;
  /// <summary>
  /// Balloon spawned by a REVIVE jump; Move pops and destroys it on the first falling frame.
  /// </summary>
  GameObject m_reviveBalloon;
  Bonus m_attachedBonus;
  public Bonus AttachedBonus { get { return m_attachedBonus; } set { m_attachedBonus = value; } }
  Vector3 m_viewportPosition;
  Vector3 m_balloonOffset = new Vector3(0.0f, 0.5f, 0.0f);

  Jump m_jumpType;
	float m_shopAnimIdleTimer;
  DataHolder_Shop.ShopData m_headAccessory;
  public DataHolder_Shop.ShopData HeadAccessory { get { return m_headAccessory; } }
  DataHolder_Shop.ShopData m_bodyAccessory;
  public DataHolder_Shop.ShopData BodyAccessory { get { return m_bodyAccessory; } }
  DataHolder_Shop.ShopData m_feetAccessory;
  public DataHolder_Shop.ShopData FeetAccessory { get { return m_feetAccessory; } }
  /// <summary>
  /// Last height seen by Achievments_Height, compared against the level's current height to detect
  /// threshold crossings.
  /// </summary>
  int m_heightGained;
  /// <summary>
  /// Reads the stat manager's local state on every access, so it always reflects the current menu
  /// or gameplay state.
  /// </summary>
  private StatManager.ELocalStateManager m_currentState { get { return Core.StatManager.LocalStateManager; }}

  bool m_started;

  /// <summary>
  /// The EDamageType of the fatal hit as an int, written by DeathRoutine and passed to the session
  /// log in SaveStats.
  /// </summary>
  int m_modeOfDeath;

  /// <summary>
  /// AnimComponent must be assigned before SetAnimWrapModes and PlayShopIdleAnim, since both index
  /// into it.
  /// </summary>
  public override void Initialize()
  {
    base.Initialize();
    m_layerPlayer = LayerMask.NameToLayer("Player");
    m_desiredEuler = m_animalObject.offsetBase.localEulerAngles;
    this.AnimComponent = this.m_animalObject.GetAnimation();
    SetAnimWrapModes();
    m_renderers = m_animalObject.GetComponentsInChildren<Renderer>();
    PlayShopIdleAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles);
  }

  /// <summary>
  /// The Reset methods destroy the powerup object; in non-normal modes Heartbeat calls all three
  /// when the start countdown ends.
  /// </summary>
  public void ResetJetpack()
  {
    if (m_jetpack != null)
    {
      GameObject.Destroy(m_jetpack.gameObject);
    }
  }

  public void ResetShield()
  {
    if (m_shield != null)
    {
      GameObject.Destroy(m_shield.gameObject);
    }
  }

  public void ResetMagnet()
  {
    if (m_magnet != null)
    {
      GameObject.Destroy(m_magnet.gameObject);
    }
  }

  public void SetJetpack(Powerup_Jetpack InJetpack)
  {
    m_jetpack = InJetpack;
  }

  public void SetShield(Powerup_Shield InShield)
  {
    m_shield = InShield;
  }

  public void SetMagnet(Powerup_Magnet InMagnet)
  {
    m_magnet = InMagnet;
  }

  /// <summary>
  /// ClampForever holds the last frame (falling, death fall, start idle), while Once plays a clip
  /// and stops, so Heartbeat's IsPlaying checks can see a shop clip end and pick another.
  /// </summary>
  void SetAnimWrapModes()
  {
    DataHolder_Animation d = Core.GameManager.ObjectManager.DataHolderAnimation;
    AnimComponent[d.m_fall].wrapMode = WrapMode.ClampForever;
    AnimComponent[d.m_deathFall].wrapMode = WrapMode.ClampForever;
    AnimComponent[d.m_hitReact].wrapMode = WrapMode.Once;
    for (int i = 0; i < d.m_jump.Count; i++)
    {
      this.AnimComponent[d.m_jump[i]].wrapMode = WrapMode.Once;
    }
    AnimComponent[d.m_jumpSpring].wrapMode = WrapMode.Once;
    AnimComponent[d.m_jumpFan].wrapMode = WrapMode.Once;
    AnimComponent[d.m_jumpTrampoline].wrapMode = WrapMode.Once;
    AnimComponent[d.m_jumpCannon].wrapMode = WrapMode.Once;
    AnimComponent[d.m_jumpRocket].wrapMode = WrapMode.Once;
    AnimComponent[d.m_start].wrapMode = WrapMode.Once;
    AnimComponent[d.m_startIdle].wrapMode = WrapMode.ClampForever;
    AnimComponent[d.m_shopMoveIn].wrapMode = WrapMode.Once;
    AnimComponent[d.m_shopMove].wrapMode = WrapMode.Once;
    AnimComponent[d.m_shopMoveOut].wrapMode = WrapMode.Once;
    for (int i = 0; i < d.m_shopHead.Count; i++)
    {
      this.AnimComponent[d.m_shopHead[i]].wrapMode = WrapMode.Once;
    }
    for (int i = 0; i < d.m_shopArms.Count; i++)
    {
      this.AnimComponent[d.m_shopArms[i]].wrapMode = WrapMode.Once;
    }
    for (int i = 0; i < d.m_shopBack.Count; i++)
    {
      this.AnimComponent[d.m_shopBack[i]].wrapMode = WrapMode.Once;
    }
    for (int i = 0; i < d.m_shopShoes.Count; i++)
    {
      this.AnimComponent[d.m_shopShoes[i]].wrapMode = WrapMode.Once;
    }
    for (int i = 0; i < d.m_shopIdles.Count; i++)
    {
      this.AnimComponent[d.m_shopIdles[i]].wrapMode = WrapMode.Once;
    }
  }

  public override void Heartbeat()
  {
    base.Heartbeat();

    // Re-applies the Player layer to the model every frame if anything changed it.
    if (m_animalObject.gameObject.layer != m_layerPlayer)
    {
      m_animalObject.transform.SetLayer(m_layerPlayer);
      Debug.Log("Set Players AnimalObject Layer");
    }

    m_isVisible = SharedData.IsVisible(m_renderers);
    // In the menu, the list of candidate clips depends on which clothing slot is selected. With no
    // slot and rotation on, the shop move clip plays and the list stays empty, so no idle is
    // picked.
    if (m_currentState == StatManager.ELocalStateManager.MENU)
    {
			AnimalAccessoryAttachPoint p = Core.GameManager.ObjectManager.Menu.CurrentClothingLocation;
      List<string> names = new List<string>();
			if (p == AnimalAccessoryAttachPoint.Head)
			{
        names = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopHead;
			}
      else if (p == AnimalAccessoryAttachPoint.Back)
      {
        names = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopBack;
      }
      else if (p == AnimalAccessoryAttachPoint.Feet)
      {
        names = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopShoes;
      }
      else if (p == AnimalAccessoryAttachPoint.Hands)
      {
        names = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopArms;
      }
			else if (m_rotate)
			{
        PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopMove);
			}
      else
      {
        names = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles;
      }

			bool isPlayingNewIdlePick = false;
      bool isPlayingTouch = false;
      // A touch reaction or the shop move clip takes priority. A new clip from the list is
      // cross-faded in only when neither is playing and no clip from the list is playing.
      for(int i = 0; i < Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches.Count; i++)
      {
        if(AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches[i]))
        {
          isPlayingTouch = true;
          break;
        }
      }
			if(!(AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopMove)) && isPlayingTouch == false)
			{
        for (int i = 0; i < names.Count; i++)
        {
          string name = names[i];
          if (AnimComponent.IsPlaying(name))
          {
            isPlayingNewIdlePick = true;
            break;
          }
        }

        if (isPlayingNewIdlePick == false && names.Count > 0)
        {
          PlayShopIdleAnim(names, true, false);
        }
			}
    }
    // Taken from the transform SetPosition wrote last frame, so ResetPosition and the fall-death
    // test work on one frame of lag.
    m_viewportPosition = Camera.main.WorldToViewportPoint(gameObject.transform.position);

    // Counts down the start animation started by StartGame. When it expires, the run begins once.
    if (m_startTimer > 0.0f)
    {
      m_startTimer -= Time.smoothDeltaTime;
      if (m_startTimer <= 0.0f)
      {
        bool isNormalMode = false;
        // Normal means any mode except GEMS, SPEED and EXTREME. Only normal mode uses equipped
        // powerups; the others destroy them.
        isNormalMode = Core.GameManager.ObjectManager.Menu.ModeIdx != UI_Menu.EModeType.GEMS &&
                       Core.GameManager.ObjectManager.Menu.ModeIdx != UI_Menu.EModeType.SPEED &&
                       Core.GameManager.ObjectManager.Menu.ModeIdx != UI_Menu.EModeType.EXTREME;
        if (isNormalMode == true)
        {
          m_usedMagnet = m_magnet != null;
          if (m_usedMagnet)
          {
            Powerup p = m_magnet.GetComponent<Powerup>();
            p.Use();
          }

          m_usedShield = m_shield != null;
          if (m_usedShield)
          {
            Powerup p = m_shield.GetComponent<Powerup>();
            p.Use();
          }

          // An equipped jetpack replaces the opening jump, since its Use is expected to launch the
          // player. Without one, a plain jump of height 10 starts the run.
          m_usedJetpack = m_jetpack != null;
          if (m_usedJetpack)
          {
            Powerup p = m_jetpack.GetComponent<Powerup>();
            p.Use();
          }
          else
          {
            SetJump(Jump.NORMAL, 10);
          }
        }
        else
        {
          ResetJetpack();
          ResetMagnet();
          ResetShield();
          SetJump(Jump.NORMAL, 10);
        }
        m_controlEnabled = true;
      }
    }

    UI_Menu.EModeType mode = Core.GameManager.ObjectManager.Menu.ModeIdx;
    // Gameplay runs only after the start countdown has finished, with control enabled and the
    // state GAMEPLAY. Disabling control, for example on death, stops all movement.
    if (m_controlEnabled && m_startTimer <= 0.0f)
    {
      if (m_currentState == StatManager.ELocalStateManager.GAMEPLAY)
      {
        GameFunctions(mode);
        Achievments_Height();
      }
    }
  }

  /// <summary>
  /// Awards an achievement when the level height crosses one of six thresholds. The else-if chain
  /// submits at most one per change, the lowest threshold crossed. Example: a previous height of
  /// 20050 and a current height of 20130 cross 20100 and submit the first one. The stored height is
  /// then updated either way.
  /// </summary>
  private void Achievments_Height()
  {
    if(m_heightGained != Core.GameManager.ObjectManager.LevelManager.HeightGainedInt)
    {
      int moonHight = 20100;
      int redPlanetHeight = 30100;
      int gasGiantHeight = 40100;
      int crownJewelHeight = 50100;
      int iceGiantHeight = 60100;
      int blueTwinHeight = 70100;
      if (m_heightGained < moonHight && Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= moonHight)
      {
        Core.GCManager.SubmitAchievement(100, "AJ_Moonlight");
      }
      else if (m_heightGained < redPlanetHeight && Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= redPlanetHeight)
      {
        Core.GCManager.SubmitAchievement(100, "AJ_RedPlanet");
      }
      else if (m_heightGained < gasGiantHeight && Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= gasGiantHeight)
      {
        Core.GCManager.SubmitAchievement(100, "AJ_GasGiant");
      }
      else if (m_heightGained < crownJewelHeight && Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= crownJewelHeight)
      {
        Core.GCManager.SubmitAchievement(100, "AJ_CrownJewel");
      }
      else if (m_heightGained < iceGiantHeight && Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= iceGiantHeight)
      {
        Core.GCManager.SubmitAchievement(100, "AJ_IceGiant");
      }
      else if (m_heightGained < blueTwinHeight && Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= blueTwinHeight)
      {
        Core.GCManager.SubmitAchievement(100, "AJ_BlueTwin");
      }
      m_heightGained = Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
    }
  }

  public void SetActivePlayer(bool InActive, bool InEnableControl)
  {
    SharedData.SetActive(m_animalObject.gameObject, InActive);
    this.m_controlEnabled = InEnableControl;
  }

  /// <summary>
  /// The order matters: SetRotation reads the m_accelX that Controls just wrote, and SetPosition
  /// writes the transform only after the Y and X changes and the edge flip.
  /// </summary>
  void GameFunctions(UI_Menu.EModeType InMode)
  {
    this.Move();
    this.Controls();
    this.ResetPosition();
    this.SetRotation();
    this.SetPosition();
    this.m_fxInvincible.enableEmission = m_invincible;
    this.m_surviveTime += Time.smoothDeltaTime;
    if (InMode == UI_Menu.EModeType.GEMS)
    {
      // Example: with 100 health, the 100 GAMEMODE damage at time-out leaves 0 health, which
      // starts DeathRoutine.
      this.m_timeRemaining -= Time.smoothDeltaTime;
      if (this.m_timeRemaining <= 0.0f)
      {
        this.m_timeRemaining = 0.0f;
        this.SustainDamage(100.0f, EDamageType.GAMEMODE);
      }
    }
  }

  /// <summary>
  /// Used only after the apex is passed while rising, and adds 70 per second without limit, so the
  /// rise decays faster the longer it lasts.
  /// </summary>
  void GetGravityAccel()
  {
    m_gravity += m_gravityAccel * Time.smoothDeltaTime;
  }

  /// <summary>
  /// Falling gravity starts at zero and grows 10 per second up to 8, reaching the cap after 0.8 s;
  /// the fall speed then stays constant.
  /// </summary>
  void GetGravity()
  {
    m_gravity += m_gravityAccelPos * Time.smoothDeltaTime;
    if (m_gravity > 8.0f)
    {
      m_gravity = 8.0f;
    }
  }

  /// <summary>
  /// Handles vertical movement. In the falling phase, it applies capped gravity and checks landing
  /// against the colliding actors. In the rising phase, it either moves the player up or scrolls
  /// the level, and adds gravity once the apex is passed. When dead, it lets the body drop off
  /// screen and then asks for the revive screen.
  /// </summary>
  void Move()
  {
    m_alive = m_health > 0.0f;
    if (m_alive)
    {
      UI_Menu.EModeType mode = Core.GameManager.ObjectManager.Menu.ModeIdx;
      if (m_jumpFlag)
      {
        // Currently Falling
        GetGravity();
        m_positionY -= m_gravity * Time.smoothDeltaTime;

        bool canJump = false;
        bool collide = false;
        bool collideSideBottom = false;
        Platform platform = null;
        // canJump is overwritten for every active actor checked, so on a hit it holds the flag of
        // the actor that stopped the loop. Without a hit, collide is false and canJump is ignored.
        foreach (CollidingActor actor in Core.ActorManager.CollidingActors)
        {
          if (actor != null)
          {
            if (actor.gameObject.activeInHierarchy == true)
            {
              if (actor.gameObject != this.gameObject)
              {
                canJump = actor.m_jumpable;
                collide = SharedData.IntersectRect(CollisionRect, actor.CollisionRect);
                if (collide == true)
                {
                  platform = actor.GetComponent<Platform>();
                  break;
                }
              }
            }
          }
        }

        if (collide)
        {
          m_currentPlatform = platform;
          collideSideBottom = canJump;

          // A jumpable collider starts a new normal jump; any other collider only counts as a
          // platform use. Either kind of platform clears invincibility, so a boosted jump ends at
          // the next platform touched.
          if (collideSideBottom)
          {
            ResetMomentum();
            SetJump(Jump.NORMAL, 10);

            if (m_currentPlatform != null)
            {
              m_currentPlatform.UsePlatform();
              if (m_invincible)
              {
                m_invincible = false;
              }
            }
          }
          else
          {
            if (m_currentPlatform != null)
            {
              m_currentPlatform.UsePlatform();
              if (m_invincible)
              {
                m_invincible = false;
              }
            }
          }
        }
      }
      else
      {
        // Once the player rises past m_jumpMove, the level scrolls down instead of the player
        // moving up, and Y is pinned there. Height is the scrolled distance times the multiplier,
        // floored.
        if (m_positionY >= m_jumpMove)
        {
          Core.GameManager.ObjectManager.LevelManager.MoveLevelY -= (m_accelY * Time.smoothDeltaTime);
          float moveLevelY = Core.GameManager.ObjectManager.LevelManager.MoveLevelY;
          moveLevelY *= Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier;
          float heightGained = Mathf.Abs(moveLevelY);
          int heightGainedInt = Mathf.FloorToInt(heightGained);
          Core.GameManager.ObjectManager.LevelManager.HeightGainedInt = heightGainedInt;
          m_positionY = m_jumpMove;
        }
        else
        {
          m_positionY += m_accelY * Time.smoothDeltaTime;
        }
        // The apex and the climbed height are tracked in level units. The climb is scaled by
        // MoveLevelYMultiplier, so the apex test matches the height counter.
        m_currentJumpApex = m_jumpHeight;
        if (m_currentJumpHeight > m_currentJumpApex)
        {
          GetGravityAccel();
          m_accelY -= m_gravity * Time.smoothDeltaTime;
        }

        m_currentJumpHeight += m_accelY * Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier * Time.smoothDeltaTime;
      }

      // Also true during a rise once m_accelY reaches zero. The first such frame switches to the
      // falling phase with gravity reset, so falling starts from rest.
      m_falling = m_accelY <= 0.0f;
      if (m_falling)
      {
        if (m_jumpFlag == false)
        {
          m_gravity = 0.0f;
          m_jumpFlag = true;
        }
        bool isPlaying = true;
        isPlaying = AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderAnimation.m_fall);
        if (isPlaying == false)
        {
          PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_fall);
        }

        if (m_attachedBonus != null)
        {
          m_attachedBonus.Fall();
        }

        if (m_reviveBalloon != null)
        {
          SharedData.Instance(m_fxBalloonPop, m_reviveBalloon.transform.position, SharedData.Identity);
          SharedData.PlayAudio("Balloon Pop");
          GameObject.Destroy(m_reviveBalloon);
        }
      }

      bool belowViewportTest = m_viewportPosition.y < 0.0f;
      bool healthTest = m_health > 0.0f;
      bool visibilityTest = !m_isVisible;
      // In SPEED mode, reaching the target height caps the counter at the target and ends the run
      // as a GAMEMODE death.
      if (mode == UI_Menu.EModeType.SPEED && Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= Core.StatManager.SpeedHeight)
      {
        Core.GameManager.ObjectManager.LevelManager.HeightGainedInt = Core.StatManager.SpeedHeight;
        SustainDamage(this.m_health, EDamageType.GAMEMODE);
      }
      else if (belowViewportTest && healthTest && visibilityTest && m_jumpFlag)
      {
        SustainDamage(m_health, EDamageType.FALLING);
      }
    }
    else
    {
      // Dead and still visible: the body keeps accelerating downward at twice m_accelMultiplier
      // per second and moves at half speed until no renderer is visible.
      if (m_isVisible == true)
      {
        m_accelY -= m_accelMultiplier * Time.smoothDeltaTime * 2.0f;
        m_positionY += m_accelY * Time.smoothDeltaTime * 0.5f;
      }
      else
      {
        // Once off screen, control is disabled, which stops GameFunctions and so this method. The
        // revive screen is requested only once.
        if (m_screenProgress != EScreenProgress.REVIVE)
        {
          this.m_controlEnabled = false;
          this.m_screenProgress = EScreenProgress.REVIVE;
        }
      }
    }
  }

  /// <summary>
  /// Picks a random clip from the list and plays it. If it matches the previous pick, it tries
  /// again, unless the list has one entry. The clamp keeps the index within 0 and Count - 1.
  /// </summary>
  void PlayShopIdleAnim(List<string> InNames, bool InCrossFade = false, bool InQueue = false)
	{
		int idx = SharedData.Randomize(0, InNames.Count);
    idx = Mathf.Clamp(idx, 0, InNames.Count - 1);
    if(m_priorIdleIdx != idx || InNames.Count <= 1)
    {
      m_priorIdleIdx = idx;
      PlayAnim(InNames[idx], InCrossFade, InQueue);
    }
    else
    {
      PlayShopIdleAnim(InNames, InCrossFade, InQueue);
    }
  }

  void PlayShopAnimations()
  {
    if (m_currentState == StatManager.ELocalStateManager.MENU)
    {
      bool isIdle = false;
      for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles.Count; i++)
      {
        string name = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles[i];
        if (AnimComponent.IsPlaying(name))
        {
          isIdle = true;
          break;
        }
      }

      if (isIdle == false)
      {
        PlayShopIdleAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles, true);
      }
    }
  }

  /// <summary>
  /// Plays a random touch reaction with a cross-fade; Heartbeat will not replace the menu clip
  /// while it plays.
  /// </summary>
  public void PlayAnimTouched()
  {
    int idx = SharedData.Randomize(0, Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches.Count);
    idx = Mathf.Clamp(idx, 0, Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches.Count - 1);
    PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches[idx], true);
  }

  /// <summary>
  /// Does nothing without an animation component. The two flags choose among Play, PlayQueued,
  /// CrossFade and CrossFadeQueued.
  /// </summary>
  void PlayAnim(string InName, bool InCrossFade = false, bool InQueue = false)
  {
    if (AnimComponent != null)
    {
      if (InCrossFade)
      {
        if (InQueue)
        {
          AnimComponent.CrossFadeQueued(InName);
        }
        else
        {
          AnimComponent.CrossFade(InName);
        }
      }
      else
      {
        if (InQueue)
        {
          AnimComponent.PlayQueued(InName);
        }
        else
        {
          AnimComponent.Play(InName);
        }
      }
    }
  }

  /// <summary>
  /// Every jump starts from ResetMomentum, which enters the rising phase and zeroes gravity and
  /// speed. Then the vertical speed is set to InAccelMultiplier. Example: the defaults give an
  /// upward speed of 10 until the climbed height passes 10.
  /// </summary>
  public void SetJump(Jump InJumpType = Jump.NORMAL, int InJumpHeight = 10, float InAccelMultiplier = 10.0f, bool InPlayAnim = true)
  {
    ResetMomentum();
    m_accelMultiplier = InAccelMultiplier;
    m_jumpHeight = InJumpHeight;
    m_jumpType = InJumpType;
    SetJumpType(InPlayAnim);
    SetJumpAccel();
  }

  /// <summary>
  /// Exposes ResetMomentum to other classes, which also puts the player in the rising phase.
  /// </summary>
  public void ExternalResetMomentum()
  {
    ResetMomentum();
  }

  void ResetMomentum()
  {
    m_currentJumpHeight = 0.0f;
    m_currentJumpApex = 0.0f;
    m_gravity = 0.0f;
    m_accelX = 0.0f;
    m_accelY = 0.0f;
    m_jumpFlag = false;
  }

  void SetJumpAccel()
  {
    m_accelY = m_accelMultiplier;
  }

  void SetJumpType(bool InPlayAnim = true)
  {
    if (InPlayAnim)
    {
      this.SetJumpAnim(this.m_jumpType);
    }
    // The enum order makes every jump type from SPRING onward invincible: SPRING, FAN, TRAMPOLINE,
    // CANNON, ROCKET, REVIVE and JETPACK. NONE and NORMAL are not.
    if (m_jumpType >= Jump.SPRING)
    {
      m_invincible = true;
    }
  }

  /// <summary>
  /// Chooses sound and clip by jump type and spawns the jump effect for every type. NORMAL picks a
  /// random clip from the jump list. The jetpack clip is set to hold its last frame.
  /// </summary>
  void SetJumpAnim(Jump InJumpType)
  {
    DataHolder_Animation m = Core.GameManager.ObjectManager.DataHolderAnimation;
    if (InJumpType == Jump.NORMAL)
    {
      SharedData.PlayAudio("Jump");
      string anim = SharedData.RandomString(m.m_jump);
      PlayAnim(anim);
    }
    else if (InJumpType == Jump.SPRING)
    {
      SharedData.PlayAudio("Bonus Spring");
      this.PlayAnim(m.m_jumpSpring);
    }
    else if (InJumpType == Jump.FAN)
    {
      SharedData.PlayAudio("Bonus Fan");
      this.PlayAnim(m.m_jumpFan);
    }
    else if (InJumpType == Jump.TRAMPOLINE)
    {
      SharedData.PlayAudio("Bonus Trampoline");
      this.PlayAnim(m.m_jumpTrampoline);
    }
    else if (InJumpType == Jump.CANNON)
    {
      this.PlayAnim(m.m_jumpCannon);
    }
    else if (InJumpType == Jump.ROCKET)
    {
      this.PlayAnim(m.m_jumpRocket);
    }
    else if (InJumpType == Jump.JETPACK)
    {
      this.AnimComponent[Core.GameManager.ObjectManager.DataHolderAnimation.m_jetpack].wrapMode = WrapMode.ClampForever;
      this.PlayAnim(m.m_jetpack);
    }
    else if (InJumpType == Jump.REVIVE)
    {
      SharedData.PlayAudio("Revive");
      this.PlayAnim(m.m_reviveIdle);
      // The revive balloon is parented to the player 0.5 above its origin and on its layer, so it
      // follows the character until Move pops it on the first falling frame.
      m_reviveBalloon = SharedData.Instance(m_balloon, this.gameObject.transform.position, m_balloon.transform.rotation) as GameObject;
      m_reviveBalloon.transform.parent = this.gameObject.transform;
      m_reviveBalloon.transform.localPosition = m_balloonOffset;
      m_reviveBalloon.animation.Play("Idle");
      m_reviveBalloon.transform.SetLayer(this.gameObject.layer);
    }
    SharedData.Spawn(m_fxJump.transform, gameObject.transform.position, SharedData.Identity, "FX");
  }

  public void MusicGameplay()
  {
    SharedData.PlayMusic("Music Gameplay");
  }

  public void MusicMenu()
  {
    SharedData.PlayMusic("Music Menu");
  }

  /// <summary>
  /// Only the first call on this instance does anything, because m_started is set and not cleared
  /// in this class. Accessories are read from the menu here, with null for an empty slot. Stats are
  /// saved, and the start clip length becomes the countdown that Heartbeat waits for.
  /// </summary>
  public void StartGame()
  {
    if (m_started == true)
    {
      return;
    }
    
    if (Core.GameManager.ObjectManager.Menu.m_accessoryHead != null)
    {
      m_headAccessory = Core.StatManager.GetShopData(Core.GameManager.ObjectManager.Menu.m_accessoryHead.accDef);
    }
    else
    {
      m_headAccessory = null;
    }

    if (Core.GameManager.ObjectManager.Menu.m_accessoryBody != null)
    {
      m_bodyAccessory = Core.StatManager.GetShopData(Core.GameManager.ObjectManager.Menu.m_accessoryBody.accDef);
    }
    else
    {
      m_bodyAccessory = null;
    }

    if (Core.GameManager.ObjectManager.Menu.m_accessoryFeet != null)
    {
      m_feetAccessory = Core.StatManager.GetShopData(Core.GameManager.ObjectManager.Menu.m_accessoryFeet.accDef);
    }
    else
    {
      m_feetAccessory = null;
    }

    this.m_startTimer = this.AnimComponent[Core.GameManager.ObjectManager.DataHolderAnimation.m_start].length;
    this.PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_start);
    Core.StatManager.SaveAll();
    m_started = true;
    m_inGamePlay = true;
    this.MusicGameplay();
  }

  /// <summary>
  /// When the previous frame's viewport x is beyond 0.99 or below 0.01, x is mirrored and pulled
  /// slightly inward. Example: 5 becomes -4.45, which moves the player to the opposite side of
  /// centre.
  /// </summary>
  void ResetPosition()
  {
    bool atEdge = false;
    if (m_viewportPosition.x > 0.99f)
    {
      atEdge = true;
    }
    else if (m_viewportPosition.x < 0.01f)
    {
      atEdge = true;
    }

    if (atEdge)
    {
      this.m_positionX *= -0.89f;
    }
  }

  /// <summary>
  /// A dead zone of ±0.01 keeps the current facing when there is almost no sideways movement. The
  /// turn eases toward the target by Time.smoothDeltaTime * 4 per frame.
  /// </summary>
  void SetRotation()
  {
    if (m_accelX > 0.01f)
    {
      m_desiredEuler = m_eulerRight;
      m_facing = 1.0f;
    }
    else if (m_accelX < -0.01f)
    {
      m_desiredEuler = m_eulerLeft;
      m_facing = -1.0f;
    }
    Quaternion desiredRotation = Quaternion.Euler(m_desiredEuler);
    m_animalObject.offsetBase.localRotation = Quaternion.Lerp(m_animalObject.offsetBase.localRotation, desiredRotation, Time.smoothDeltaTime * 4.0f);
  }

  /// <summary>
  /// UpdateX and UpdateY only set the fields; the transform changes at the next SetPosition in
  /// GameFunctions.
  /// </summary>
  public void UpdateX(float InValue)
  {
    m_positionX = InValue;
  }

  public void UpdateY(float InValue)
  {
    m_positionY = InValue;
  }

  void SetPosition()
  {
    // Z is always zero; only the tracked X and Y are written to the transform.
    Vector3 position = SharedData.Zero;
    position.x = m_positionX;
    position.y = m_positionY;
    gameObject.transform.position = position;
  }

  /// <summary>
  /// Tilt maps to sideways speed, scaled by m_moveHorizontalSpeed.
  /// </summary>
  void Controls()
  {
    // m_accelX holds this frame's sideways displacement. Example: a tilt of 0.5 at 0.016 s per
    // frame moves 0.5 * 12 * 0.016 = 0.096 units.
    m_accelX = Input.acceleration.x * m_moveHorizontalSpeed * Time.smoothDeltaTime;
    m_positionX += m_accelX;
  }

  /// <summary>
  /// The hit reaction plays even when already dead, but damage applies only while health is
  /// positive. So DeathRoutine starts once, on the hit that takes health to zero or below, until
  /// Revive restores it.
  /// </summary>
  public void SustainDamage(float InDamage, EDamageType InDamageType)
  {
    Debug.Log("SustainDamage: " + InDamageType);
    this.PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_hitReact);
    if (m_health > 0.0f)
    {
      // A pickup shield whose object is no longer active is dropped before it can absorb this hit.
      if (m_shieldPickup != null)
      {
        if (m_shieldPickup.gameObject.activeInHierarchy == false)
        {
          m_shieldPickup = null;
        }
      }

      // FALLING and GAMEMODE damage skip every shield and invincibility check and always apply in
      // full.
      if (InDamageType != EDamageType.FALLING && InDamageType != EDamageType.GAMEMODE)
      {
        // An equipped shield or invincibility cancels the hit. The shield's shop index 0 to 4
        // picks the effect size, another index shows no effect but still cancels. The pickup
        // shield is checked only when neither applies.
        if (m_shield != null || m_invincible)
        {
          InDamage = 0.0f;
          if (m_shield != null)
          {
            switch (m_shield.ShopData.m_index)
            {
            case 0:
              SharedData.SpawnFX(m_fxShieldHitTiny, this.gameObject);
              break;
            case 1:
              SharedData.SpawnFX(m_fxShieldHitSmall, this.gameObject);
              break;
            case 2:
              SharedData.SpawnFX(m_fxShieldHit, this.gameObject);
              break;
            case 3:
              SharedData.SpawnFX(m_fxShieldHitLarge, this.gameObject);
              break;
            case 4:
              SharedData.SpawnFX(m_fxShieldHitGiant, this.gameObject);
              break;
            }
          }
          
          SharedData.PlayAudio("Player Armor");
          Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SHOP_POWERUPS, "shieldsave");
        }
        else if (m_shieldPickup != null)
        {
          InDamage = 0.0f;
          SharedData.SpawnFX(m_fxShieldHitSmall, this.gameObject);
          SharedData.PlayAudio("Player Armor");
          Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SHOP_POWERUPS, "shieldsave");
        }
        else if(InDamageType == EDamageType.PROJECTILE)
        {
          SharedData.SpawnFX(m_fxImpactProjectile, this.gameObject);
        }
        else if (InDamageType == EDamageType.ENEMY)
        {
          SharedData.SpawnFX(m_fxImpactEnemy, this.gameObject);
        }
        else
        {
          SharedData.SpawnFX(m_fxImpact, this.gameObject);
        }
      }
      else
      {
        SharedData.SpawnFX(m_fxImpact, this.gameObject);
      }

      // Vibrates on every hit while alive, including hits that were fully blocked.
      m_health -= InDamage;
      Handheld.Vibrate();
      if (m_health <= 0.0f)
      {
        StartCoroutine(DeathRoutine(InDamageType));
      }
    }
  }

  /// <summary>
  /// Stops gameplay music, tells the top bar the mode ended when the GEMS timer ran out or the
  /// SPEED target was reached, and plays the death fall. It then waits for the impact sound, zero
  /// seconds for falls, before pausing the SFX category. GAMEMODE deaths send no death analytics
  /// event.
  /// </summary>
  IEnumerator DeathRoutine(EDamageType InDamageType)
  {
    SharedData.Unload();
    SharedData.StopAudio("Music Gameplay");
    UI_Menu.EModeType mode = Core.GameManager.ObjectManager.Menu.ModeIdx;
    if ((mode == UI_Menu.EModeType.GEMS && (float)this.TimeRemaining <= 0.0f) ||
        (mode == UI_Menu.EModeType.SPEED && Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= Core.StatManager.SpeedHeight))
    {
      Core.GameManager.ObjectManager.TopBar.EndGameMode();
    }
    m_modeOfDeath = (int)InDamageType;
    this.PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_deathFall);
    SharedData.SpawnFX(m_fxDeath, this.gameObject);

    if(InDamageType == EDamageType.ENEMY)
    {
      Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.DEATH, "phantom");
    }
    else if(InDamageType == EDamageType.FALLING)
    {
      Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.DEATH, "falling");
    }
    else if(InDamageType == EDamageType.PROJECTILE)
    {
      Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.DEATH, "projectile");
    }

    float length = 0.0f;
    if (InDamageType != EDamageType.FALLING)
    {
      length = SharedData.PlayAudio("Player Impact").clipLength;
    }
    yield return new WaitForSeconds(length);
    AudioController.PauseCategory("SFX", 0.0f);
  }

  /// <summary>
  /// The score is height plus gems. Survive time is rounded to whole seconds only for the session
  /// log.
  /// </summary>
  public void SaveStats()
  {
    int heightGained = Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
    int gemsGained = Core.GameManager.ObjectManager.LevelManager.GemsGained;
    int score = heightGained + gemsGained;
    int surviveTime = Mathf.RoundToInt(m_surviveTime);

    Core.StatManager.SaveHighestScores(score, m_revives, m_fans, m_springs, m_trampolines, m_cannons, m_rockets, m_jetpacks, m_shields, m_magnets, m_jetpackPickups, m_shieldPickups, m_magnetPickups, Core.GameManager.ObjectManager.LevelManager.GemsGained, m_surviveTime);
		Core.StatManager.ExternalSetScore(score, m_revives, m_fans, m_springs, m_trampolines, m_cannons, m_rockets, m_jetpacks, m_shields, m_magnets, m_jetpackPickups, m_shieldPickups, m_magnetPickups, Core.GameManager.ObjectManager.LevelManager.GemsGained, m_surviveTime);
    Core.AnimalJamManager.SetHighScores(score, m_revives, m_fans, m_springs, m_trampolines, m_cannons, m_rockets, m_jetpacks, m_shields, m_magnets, m_jetpackPickups, m_shieldPickups, m_magnetPickups, Core.GameManager.ObjectManager.LevelManager.GemsGained, m_surviveTime);
    MetricsControl.instance.LogSession(score, surviveTime, heightGained, gemsGained, m_modeOfDeath);
  }

  /// <summary>
  /// Recentres the player and jumps with the region's revive settings. It restores full health,
  /// marks the player invincible, clears the revive screen request, counts the revive and resumes
  /// audio. Control must be enabled here, because the dead branch of Move disabled it.
  /// </summary>
  public void Revive()
  {
    this.m_positionX = 0.0f;
    SetJump(Core.GameManager.ObjectManager.DataHolderRegion.m_reviveJumpAnimation, Core.GameManager.ObjectManager.DataHolderRegion.m_reviveJumpHeight, Core.GameManager.ObjectManager.DataHolderRegion.m_reviveJumpSpeed);
    this.m_controlEnabled = true;
    this.m_health = m_healthMax;
    m_screenProgress = EScreenProgress.UNASSIGNED;
    m_invincible = true;
    SharedData.StopAudio("Music Fail");
    SharedData.PlayAudio("Revive");
    this.AddRevives();
    this.MusicGameplay();
    AudioController.UnpauseAll();
  }

  public void AddRevives()
  {
    this.m_revives++;
  }

  public void AddFans()
  {
    this.m_fans++;
  }

  public void AddSprings()
  {
    this.m_springs++;
  }

  public void AddTrampolines()
  {
    this.m_trampolines++;
  }

  public void AddCannons()
  {
    this.m_cannons++;
  }

  public void AddRockets()
  {
    this.m_rockets++;
  }

  public void AddJetpacks()
  {
    this.m_jetpacks++;
  }

  public void AddShields()
  {
    this.m_shields++;
  }

  public void AddMagnets()
  {
    this.m_magnets++;
  }

  public void AddJetpackPickups()
  {
    this.m_jetpackPickups++;
  }

  public void AddMagnetPickups()
  {
    this.m_magnetPickups++;
  }

  public void AddShieldPickups()
  {
    this.m_shieldPickups++;
  }
}
