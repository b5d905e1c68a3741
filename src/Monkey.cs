/*
 * A gem-throwing actor that, while visible and after the level has gained height, loops a random
 * idle clip. When the player comes within 4 units, it plays a throw clip that puts a gem in its
 * hand and releases it after 28% of the clip, up to GemAmount times. SpawnGem builds a Monkey_Gem
 * holder parented to a hand bone with a pooled Bonus_Gem inside, and ThrowGem detaches and
 * launches it. Once all gems are thrown it returns to idle and starts one ambient sound, tracked
 * in m_audioPlaying so it starts once and is stopped on despawn. OnSpawned rerolls both clips and
 * despawns any unthrown gem.
 */
using UnityEngine;

public class Monkey : Actor 
{
    public float m_throwSpeed = 6.0f;
    private int m_animIdleIdx = 0;
    private int m_animThrowIdx = 0;
    /// <summary>
    /// SpawnGem indexes the gem data list with this, so it has to hold a valid index before the
    /// first throw.
    /// </summary>
    public int GemIndex = -1;
    public int GemAmount = 2;
    private int m_gemsThrown = 0;
    private Transform m_handL = null;
    private Transform m_handR = null;

    private bool m_audioStopped = false;

    private bool m_throw = false;
    private Monkey_Gem m_lastGem = null;

    private string m_audioPlaying = string.Empty;

    /// <summary>
    /// Idle clips loop and throw clips play once, so PlayingThrowAnim turns false when a throw
    /// ends; index 0 is used here because OnSpawned has not rolled yet.
    /// </summary>
    public override void Initialize()
    {
		base.Initialize();

        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderMonkey.m_idle.Count; i++)
        {
            string anim = Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[i];
            AnimComponent[anim].wrapMode = WrapMode.Loop;
        }

        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderMonkey.m_throw.Count; i++)
        {
            string anim = Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[i];
            AnimComponent[anim].wrapMode = WrapMode.Once;
        }

        PlayAnim(Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx], false);

        // Hand bones that SpawnGem parents gem holders to, found by name.
        m_handL = AnimComponent.transform.FindChildByName("lhand_accessory_attach");
        m_handR = AnimComponent.transform.FindChildByName("rhand_accessory_attach");
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        // Without a spawned model the reset below is skipped entirely.
        if (m_spawnedModel == null)
        {
            return;
        }

        // The clamp keeps each index within 0 to count−1 whatever the upper bound of Randomize:
        // with 3 clips, a result of 3 becomes 2.
        m_animIdleIdx = SharedData.Randomize(0, Core.GameManager.ObjectManager.DataHolderMonkey.m_idle.Count);
        m_animIdleIdx = Mathf.Clamp(m_animIdleIdx, 0, Core.GameManager.ObjectManager.DataHolderMonkey.m_idle.Count - 1);

        m_animThrowIdx = SharedData.Randomize(0, Core.GameManager.ObjectManager.DataHolderMonkey.m_throw.Count);
        m_animThrowIdx = Mathf.Clamp(m_animThrowIdx, 0, Core.GameManager.ObjectManager.DataHolderMonkey.m_throw.Count - 1);

        // Rewinds both chosen clips so a reused monkey starts them from the beginning.
        AnimComponent[Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx]].time = 0.0f;
        AnimComponent[Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx]].time = 0.0f;

        PlayAnim(Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx], false);

        m_gemsThrown = 0;

        m_audioPlaying = string.Empty;
        m_audioStopped = false;
        m_throw = false;

        // A gem left in hand from the previous life goes back to its pool.
        if (m_lastGem != null)
        {
            m_lastGem.Despawn();
            m_lastGem = null;
        }
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        bool visible = SharedData.IsVisible(m_renderers);

        GameManager GM = Core.GameManager;

        // Stays dormant until the level reports positive height gained.
        if (!visible || GM.ObjectManager.LevelManager.HeightGainedInt <= 0)
        {
            return;
        }

        // On player death the three sounds fade once; the flag rearms when the player is alive
        // again.
        if (!GM.ObjectManager.Player.Alive)
        {
            if (!m_audioStopped)
            {
                SharedData.StopAudio("Monkey", 0.25f);
                SharedData.StopAudio("Monkey Arms", 0.25f);
                SharedData.StopAudio("Monkey Throw", 0.25f);
                m_audioStopped = true;
            }
            return;
        }

        if (m_audioStopped)
        {
            m_audioStopped = false;
        }

        // Example: with GemAmount 2 this turns true after the second throw; a GemAmount of 0 never
        // finishes and never throws.
        bool finishedThrowing = m_gemsThrown > 0 && m_gemsThrown >= GemAmount && GemAmount > 0;

        if (finishedThrowing && !PlayingThrowAnim() && !PlayingIdleAnim())
        {
            PlayIdleAnim();

            // Idle clip 0 goes with "Monkey" and any other with "Monkey Arms"; the m_audioPlaying
            // check keeps either from restarting every frame.
            if (m_animIdleIdx == 0)
            {
                if (m_audioPlaying != "Monkey")
                {
                    SharedData.PlayAudio("Monkey");
                    m_audioPlaying = "Monkey";
                }
            }
            else
            {
                if (m_audioPlaying != "Monkey Arms")
                {
                    SharedData.PlayAudio("Monkey Arms");
                    m_audioPlaying = "Monkey Arms";
                }
            }

            return;
        }

        // A throw starts only from idle, only while gems remain and only when the player is closer
        // than 4 units.
        bool initiateThrowAnim = !m_throw && m_gemsThrown < GemAmount && GemAmount > 0 && PlayingIdleAnim();

        if (initiateThrowAnim)
        {
            float dist = Vector3.Distance(GM.ObjectManager.Player.transform.position, gameObject.transform.position);
            
            if (dist < 4.0f)
            {
                m_throw = true;
            }
        }

        // m_throw stays set across frames until ThrowGem clears it.
        if (m_throw)
        {
            float animNormTime = AnimComponent[Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx]].normalizedTime;

            if (!PlayingThrowAnim())
            {
                PlayThrowAnim();
            }

            // Below 28% of the clip a gem is spawned once into the hand; past 28% it is thrown.
            // For example, 0.1 spawns and 0.3 throws.
            if (animNormTime < 0.28f && m_lastGem == null)
            {
                SpawnGem();
            }

            if (animNormTime > 0.28f && m_lastGem != null)
            {
                SharedData.PlayAudio("Monkey Throw");
                ThrowGem();
            }
        }
        else
        {
            if (!PlayingIdleAnim() && !PlayingThrowAnim())
            {
                PlayIdleAnim();
            }
        }
    }

    private bool PlayingIdleAnim()
    {
        return AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx]);
    }

    private bool PlayingThrowAnim()
    {
        return AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx]);
    }

    private void PlayThrowAnim()
    {
        PlayAnim(Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx]);
    }

    private void PlayIdleAnim()
    {
        PlayAnim(Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx]);
    }

    /// <summary>
    /// Unparenting frees the holder from the hand bone; clearing m_throw lets the next throw start
    /// from idle.
    /// </summary>
    private void ThrowGem()
    {
        m_lastGem.transform.parent = null;
        m_lastGem.Throw();
        m_lastGem = null;
        m_gemsThrown++;
        m_throw = false;
    }

    /// <summary>
    /// The left hand is used only when that named left-hand clip is playing, otherwise the right.
    /// The holder is zeroed in hand space, and the pooled gem is reset to unit scale and parented
    /// at zero offset so it rides the hand. InitGem then zeroes its size until thrown.
    /// </summary>
    private void SpawnGem()
    {
        GameObject gemHolder = new GameObject();

        if (AnimComponent.IsPlaying("KJ_ThrowBanana_L"))
        {
            gemHolder.transform.parent = m_handL;
        }
        else
        {
            gemHolder.transform.parent = m_handR;
        }

        gemHolder.transform.localPosition = SharedData.Zero;
        gemHolder.transform.localRotation = SharedData.Identity;
        gemHolder.AddComponent<Monkey_Gem>();

        Transform gem = SharedData.Spawn(Core.GameManager.ObjectManager.DataHolderGem.m_gems[GemIndex].m_gemPrefab.transform, gemHolder.transform.position, gemHolder.transform.rotation, "Pickups");
        gem.localScale = SharedData.One;
        gem.parent = gemHolder.transform;
        gem.localPosition = SharedData.Zero;
        gem.localRotation = SharedData.Identity;

        Bonus_Gem g = gem.GetComponent<Bonus_Gem>();

        m_lastGem = gemHolder.GetComponent<Monkey_Gem>();
        m_lastGem.m_throwSpeed = m_throwSpeed;
        m_lastGem.m_gemAttached = g;
        m_lastGem.InitGem();
        gemHolder.transform.SetLayer(gem.gameObject.layer);
    }

    public override void Despawn()
    {
        base.Despawn();

        SharedData.Despawn(gameObject.transform, "Monkeys");
    }

    /// <summary>
    /// Fades the ambient sound over 0.5 s, but only if it is still playing.
    /// </summary>
    public override void OnDespawned()
    {
        base.OnDespawned();

        if (m_audioPlaying.Length > 0)
        {
            if (SharedData.AudioIsPlaying(m_audioPlaying))
            {
                SharedData.StopAudio(m_audioPlaying, 0.5f);
                m_audioPlaying = string.Empty;
            }
        }
    }

    /// <summary>
    /// Crossfades by default; pass false to cut straight to the clip.
    /// </summary>
    private void PlayAnim(string InAnim, bool InCrossfade = true)
    {
        if (InCrossfade)
        {
            AnimComponent.CrossFade(InAnim);
        }
        else
        {
            AnimComponent.Play(InAnim);
        }
    }
}
