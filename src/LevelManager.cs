/*
 * Builds an endless vertical level out of stacked walls and platforms, and adds enemies, monkeys,
 * pickups, gems, points of interest and toasts as the height gained grows. Initialize must run
 * first. It reads the theme, resolves the region, sizes the pickup counters, clears the spawn
 * flags on shared data and spawns three walls and the ground. After that, each Heartbeat call
 * re-resolves the region, drops destroyed platforms, tops the level back up to 20 platforms and 3
 * walls, and chains the walls together. Spawning code shares one cursor, m_globalPlatformInfo,
 * which NextX and NextY advance and which the spawn methods read. Height thresholds in several
 * fields throttle how often each kind of object appears.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelManager : Actor
{
	/// <summary>
	/// Converts a platform Y coordinate into height units for the spawn thresholds. For example,
	/// coordY 25.3 gives FloorToInt(253) = 253.
	/// </summary>
	private float m_moveLevelYMultiplier = 10f;
	[HideInInspector]
	public GlobalPlatformInfo m_globalPlatformInfo;
	public List<Wall> m_walls = new List<Wall>();
	public List<Platform> m_platforms = new List<Platform>();

	[HideInInspector]
	public List<Bonus_Gem> GemsOnScreen = new List<Bonus_Gem>();
	[HideInInspector]
	public List<Bonus> BonusesOnScreen = new List<Bonus>();
	/// <summary>
	/// One usage counter per pickup entry, indexed by pickup id. Initialize pads it to the pickup
	/// count and BonusUsed increments it.
	/// </summary>
	private List<int> m_bonusesUsed = new List<int> ();

    //Region variables
    private int m_regionIndexPrior = -1;
    /// <summary>
    /// Both indices start at -1, so the first GetRegionInfo call always counts as a region change
    /// and fills the region info.
    /// </summary>
    private int m_regionIndex = -1;

	/// <summary>
	/// Height at the last point-of-interest check. SpawnPointOfInterest only scans again once the
	/// height has passed it.
	/// </summary>
	private float m_lastPositionPOI = 0f;

	private int m_themeIdx = 0;

	/// <summary>
	/// First height toast fires at 25000. Each later one comes 5000 higher (30000, 35000, ...).
	/// </summary>
	private int m_lastPositionToast = 25000;
	private int m_lastPositionToastIncrement = 5000;

	public float MaxPlatformPositionX
	{
		get{ return m_maxPlatformPositionX;}
	}
	/// <summary>
	/// Set once in Initialize from the camera. NextX uses only its absolute value as the horizontal
	/// bound for platforms.
	/// </summary>
	private float m_maxPlatformPositionX = 0f;

	public ObscuredInt GemsGained
	{
		get{ return m_gemsGained;}
		set{ m_gemsGained = value;}
	}
	private ObscuredInt m_gemsGained;

	public ObscuredInt HeightGainedInt
	{
		get{ return m_heightGainedInt;}
		set{ m_heightGainedInt = value;}
	}
	private ObscuredInt m_heightGainedInt;
	
	public float MoveLevelYMultiplier
	{
		get{ return m_moveLevelYMultiplier;}
	}
	
	public ObscuredFloat MoveLevelY
	{
		get{ return m_moveLevelY;}
		set{ m_moveLevelY = value;}
	}
	private ObscuredFloat m_moveLevelY;

    private DataHolder_Tile.TileInfo m_tileInfo = null;
    public List<Platform> Platforms
	{
		get{ return m_platforms;}
	}
    private DataHolder_Region.Region m_regionInfo = null;
    public DataHolder_Region.Region RegionInfo
    {
        get{ return m_regionInfo;}
    }
    private DataHolder_Region.Region m_regionInfoPrior = null;
    public DataHolder_Region.Region RegionInfoPrior
    {
        get{ return m_regionInfoPrior;}
    }
    private DataHolder_Region.Region m_regionInfoNext = null;
    public DataHolder_Region.Region RegionInfoNext
    {
        get{ return m_regionInfoNext;}
    }
    /// <summary>
    /// Region whose settings drive platform, pickup, enemy and gem spawning. After a region change
    /// it can stay on the prior region until m_lastRegionSpawnHeight is passed.
    /// </summary>
    private DataHolder_Region.Region m_regionInfoPlatform = null;

	public List<int> BonusesUsed
	{
		get{ return m_bonusesUsed;}
	}
	
    [NonSerialized]
    private bool m_unloadAssets = false;
    [NonSerialized]
    private int m_unloadHeight = 0;
    /// <summary>
    /// Height below which spawning still uses the prior region's settings. GetRegionInfo sets it on
    /// each region change.
    /// </summary>
    private int m_lastRegionSpawnHeight = 0;

	private bool m_introCameraSet = false;
    /// <summary>
    /// Set when a later region is entered, so the next wall closes the old region with its end
    /// tile. That wall then sets m_spawnTileIntro so the following wall uses the new region's start
    /// tile.
    /// </summary>
    private bool m_spawnTileEnd = false;
	private bool m_spawnTileIntro = false;

	private bool m_joeyUnlocked = false;

	public int RegionIndex
	{
		get{ return m_regionIndex;}
	}

    private bool m_startingPlatformSpawned = false;

    /// <summary>
    /// Pickup cooldowns in height units. A new pickup is only rolled once the current platform
    /// height reaches the stored value.
    /// </summary>
    private int m_lastPickupHeight = 0;

    private int m_lastPickup2Height = 0;

    private int m_lastMonkeySpawn = 0;

    /// <summary>
    /// Toggled by every successful GetPlatform call, so platform picks alternate between an
    /// all-entries pick and a weighted random pick.
    /// </summary>
    private bool m_randomPlatforms = false;

    /// <summary>
    /// True only for the weighted random turn of GetPlatform. SpawnNewPlatform tries an enemy only
    /// on those turns.
    /// </summary>
    private bool m_canSpawnEnemy = false;
    
    /// <summary>
    /// Position of the last platform from SpawnNewPlatform. NextX keeps the next x at least 0.75
    /// away from it.
    /// </summary>
    private Vector3 m_lastPosition = Vector3.zero;
    private int m_lastEnemySpawnHeight = 0;

	public override void Initialize()
	{
        base.Initialize();

		m_joeyUnlocked = Core.StatManager.GetJoeyUnlocked();

		// The theme must be read before GetRegionInfo and GetTileInfo, because both index their
		// data by m_themeIdx.
		m_themeIdx = (int)Core.StatManager.GetTheme();

        GetRegionInfo();
        
        SetRegionInfoPlatform();

		GetTileInfo();

        // The first unload threshold is 1500, and it rises by 1500 each time UnloadAssets reaches
        // it.
        m_unloadHeight = 1500;
        m_unloadAssets = false;

        //Set Max Platform Spawn X
        float dist = -10f + Camera.main.nearClipPlane;
        // World point of the bottom-left viewport corner at the given depth. Its x, shifted by
        // 0.25, becomes the platform x bound.
        Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, dist));
        m_maxPlatformPositionX = pos.x - 0.25f;

		// Adds zeroes only until the list matches the pickup count, so existing counters keep
		// their values. Afterwards BonusUsed can index any pickup id.
		while(m_bonusesUsed.Count < Core.GameManager.ObjectManager.DataHolderPickup.m_pickups.Count)
		{
			m_bonusesUsed.Add(0);
		}

		// The spawn-once flags live on the shared monkey and point-of-interest entries. Clearing
		// them lets those objects appear again in this run.
		for(int i = 0; i < Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeys.Count; i++)
		{
			Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeys[i].m_didSpawn = false;
		}

		for(int i = 0; i < Core.GameManager.ObjectManager.DataHolderPOI.m_pointOfInterest.Count; i++)
		{
			Core.GameManager.ObjectManager.DataHolderPOI.m_pointOfInterest[i].m_spawned = false;
		}

		// Makes the first wall use the current region's start tile.
		m_spawnTileIntro = true;

		//Spawn Walls
		SpawnWall();
		SpawnWall();
		SpawnWall();

        GameObject groundGO = SharedData.Instance(m_tileInfo.m_prefabGround) as GameObject;
		groundGO.transform.SetLayer( LayerMask.NameToLayer("Background") );
		groundGO.transform.parent = this.gameObject.transform;
	}

    private void GetRegionInfo()
    {
        int regionIndex = -1;
        // Keeps the last region whose m_heightStart is at or below the height, so regions are
        // expected in ascending start order. For example, with starts 0, 1000 and 3000, a height
        // of 1500 gives index 1.
        for(int i = 0; i < Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region.Count; i++)
        {
            DataHolder_Region.Region region = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region[i];
            if((int)m_heightGainedInt >= region.m_heightStart)
            {
                regionIndex = i;
            }
        }

        if(regionIndex == -1)
        {
            Debug.LogError("Region Index is -1, something went wrong!"); 
        }

        // Everything below runs only when the region actually changes, so ambience and spawn
        // heights are not reset on every Heartbeat.
        if(m_regionIndex != regionIndex)
        {
            if(regionIndex > 0)
            {
                m_spawnTileEnd = true;
            }

            int prior = m_regionIndex;
            // On the first call there is no earlier region, so region 0 acts as the prior one.
            if(prior < 0)
            {
                prior = 0;
            }
            m_regionIndexPrior = prior;
            m_regionInfoPrior = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region[prior];
            
            // Delays the switch of spawn settings by the walls already built. For example, a
            // height of 1000 with 3 walls gives 1000 + 750 - 500 = 1250.
            m_lastRegionSpawnHeight = (int)m_heightGainedInt + (m_walls.Count) * 250 - 500;
            
            m_regionIndex = regionIndex;
            m_regionInfo = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region[regionIndex];

            string priorAmbience = m_regionInfoPrior.m_ambienceAudio;
            string newAmbience = m_regionInfo.m_ambienceAudio;

            // Ambience changes only when the new region names a sound. An empty name leaves the
            // current ambience playing.
            if(newAmbience.Length > 0)
            {
            StartCoroutine(PlayAmbience(priorAmbience, newAmbience));
            }
            
            // Clamped so that in the last region the next region is that same region.
            int next = regionIndex + 1;
            int max = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region.Count - 1;
            if(next > max)
            {
                next = max;    
            }
            m_regionInfoNext = Core.GameManager.ObjectManager.DataHolderRegion.m_theme[m_themeIdx].m_region[next];
        }
    }

    /// <summary>
    /// Fades the prior sound out over 0.25 and waits 0.5 seconds before starting the new one. With
    /// no prior sound it starts the new one at once.
    /// </summary>
    private IEnumerator PlayAmbience(string InPriorAmbience, string InNewAmbience)
    {
        if(InPriorAmbience.Length > 0)
        {
            SharedData.StopAudio(InPriorAmbience, 0.25f);
            yield return new WaitForSeconds(0.5f);
        }
        
        SharedData.PlayAudio(InNewAmbience);
    }

    private void GetTileInfo()
    {
        m_tileInfo = Core.GameManager.ObjectManager.DataHolderTile.m_tileInfo[m_themeIdx];
    }

	public int GetScore()
	{
        // Score is the height gained plus the gems gained, each read out of its obscured type.
        return (int)m_heightGainedInt + (int)m_gemsGained;
    }

    private void UnloadAssets()
    {
        // Works in two steps. Reaching the threshold only sets the flag, and the unload itself
        // happens on the following call.
        if(m_unloadAssets)
        {
            Debug.Log("Unload Assets");
            
            SharedData.Unload();

            m_unloadAssets = false;
        }

        if((int)m_heightGainedInt >= m_unloadHeight)
        {
            Debug.Log("Set Unload Assets");
            
            m_unloadHeight += 1500;

            m_unloadAssets = true;
        }
    }

    private void SetRegionInfoPlatform()
    {
        DataHolder_Region.Region region = null;

        // While the height is still below m_lastRegionSpawnHeight, platforms keep using the prior
        // region's settings.
        if(m_lastRegionSpawnHeight > (int)m_heightGainedInt)
        {
            region = m_regionInfoPrior;
        }
        else
        {
            region = m_regionInfo;
        }

        m_regionInfoPlatform = region;
    }

	private void StartingPlatform()
	{
        // Runs once per manager, on the first Heartbeat, because Heartbeat calls it every time.
        if(m_startingPlatformSpawned)
        {
            return;
        }
        
        // Resets the shared cursor to (0, 3), so NextY advances later platforms upward from y = 3.
        m_globalPlatformInfo.m_coordX = 0;
        m_globalPlatformInfo.m_coordY = 3;
        Vector3 pos = Vector3.zero;
        pos.x = m_globalPlatformInfo.m_coordX;
        pos.y = m_globalPlatformInfo.m_coordY;

        // This call also flips m_randomPlatforms, like any other platform pick.
        DataHolder_Platform.PlatformInfo info = GetPlatform();
        Transform platformT = SharedData.Spawn(info.m_prefabPlatform.transform, pos, SharedData.Identity, "Platforms");
        
		platformT.position = pos;
        Platform platform = platformT.GetComponent<Platform>();

        //Initialize Platform
        if(platform.Moveable == null)
        {
            platform.Moveable = platform.gameObject.AddComponent<Moveable>();
        }
        platform.Moveable.InitValues(m_globalPlatformInfo.m_coordX, m_globalPlatformInfo.m_coordY, false);
        platform.Moveable.SetMoveSpeed(platform.m_moveSpeed);

        //Spawn Attachment
        AddPlatformAttachment(platform);

        m_platforms.Add(platform);
        
        m_startingPlatformSpawned = true;
    }

	public override void Heartbeat()
    {
        base.Heartbeat();
        
        StartingPlatform();

        // Region, platform region and tile info are refreshed before any spawning, so new objects
        // use the settings for the current height.
        GetRegionInfo();
        
        SetRegionInfoPlatform();

		GetTileInfo();

		for(int i = 0; i < m_platforms.Count; i++)
		{
			// Unity's overloaded == reports destroyed platforms as null, and these are dropped
			// here.
			if(m_platforms[i] == null)
			{
				m_platforms.RemoveAt(i);
				Debug.Log("Removed Null Platform: " + i);
				// The next entry has moved into this index, so it is checked next.
				i--;
			}
		}

		//Spawn Platforms
		while(m_platforms.Count < 20)
		{
			SpawnNewPlatform();
		}
		
		//Spawn Walls
		while(m_walls.Count < 3)
		{
			SpawnWall();
		}

		SpawnPointOfInterest();

		SpawnToast();

		// The unlock toast is shown at most once per manager, because the local flag is set right
		// after it is queued.
		if(!m_joeyUnlocked && (int)m_heightGainedInt > (int)Core.StatManager.JoeyHeightRequired)
		{
			UI_Toast.Toast toast = new UI_Toast.Toast();
			toast.m_locKey = "joeyunlockedtoast";
			toast.m_spriteL = "icn_AJ_emblem";
			toast.m_spriteR = "Frame_icn_kangaroo";
			Core.GameManager.ObjectManager.Toast.AddToast(toast, true);
			m_joeyUnlocked = true;
		}

		//Set wall position based on moved level amount
		for(int i = 0; i < m_walls.Count; i++)
		{
			Wall prior = null;
			int priorIdx = i - 1;
			if(priorIdx >= 0)
			{
				prior = m_walls[priorIdx];
			}

			Wall cur = m_walls[i];

			if(prior != null)
			{
				Vector3 offsetPos = prior.AttachmentOffset.position;
				cur.SetPosition(offsetPos, (float)MoveLevelY);
			}
			else
			{
				cur.SetPosition(Vector3.zero, (float)MoveLevelY);
			}
		}
    }
	
	private void SpawnWall()
	{
		Vector3 pos = Vector3.zero;
		Wall prior = null;
		// With no walls yet the new wall goes at the origin. Otherwise it goes at the last wall's
		// offset node, and stays at the origin if that node is missing.
		if(m_walls.Count > 0)
		{
			prior = m_walls[m_walls.Count - 1];

			if(prior.AttachmentOffset == null)
			{
				Debug.LogError(prior.gameObject.name + " is missing an offset node");
			}
			else
			{
				pos = prior.AttachmentOffset.position;
			}
		}

        Wall wallPrefab = null;

        // Tile order at a region change is end tile of the old region, then start tile of the new
        // region, then middle tiles.
        if(m_spawnTileEnd)
        {
            wallPrefab = SharedData.RandomWall(m_tileInfo.m_regionResource[m_regionIndexPrior].m_tileEnd);

            m_spawnTileIntro = true;
            m_spawnTileEnd = false;
        }
		else if(m_spawnTileIntro)
		{
            wallPrefab = SharedData.RandomWall(m_tileInfo.m_regionResource[m_regionIndex].m_tileStart);
            
            m_spawnTileIntro = false;
		}
        else
        {
            wallPrefab = SharedData.RandomWall(m_tileInfo.m_regionResource[m_regionIndex].m_tileMiddle);
        }

		//Spawn Wall
		Transform wallT = SharedData.Spawn(wallPrefab.transform, pos, wallPrefab.transform.rotation, "Walls");
		
		Wall wall = wallT.GetComponent<Wall>();

		AttachToWall(wall);

		// Only the first wall spawned provides the intro camera locator.
		if(!m_introCameraSet)
		{
			Transform cameraLocator = wall.transform.FindChildByName("Camera_Locator", false);
			Core.GameManager.ObjectManager.Cameras.m_introCameraTransform = cameraLocator;
			m_introCameraSet = true;
		}
		
		m_walls.Add(wall);
	}
    
    private void AttachToWall(Wall InWall)
    {  
        for(int i = 0; i < m_tileInfo.m_attachments.Count; i++)
        {  
            DataHolder_Tile.TileInfo.Attached attachments = m_tileInfo.m_attachments[i];
            
            // Each attachment type rolls separately, and a roll above m_percent skips it. For
            // example, with m_percent 30 a roll of 45 adds nothing.
            float random = SharedData.Randomize(100f);
            if(random > attachments.m_percent)
            {
                continue;
            }

            List<Transform> nodes = new List<Transform>();
            nodes = InWall.transform.FindChildrenByName(attachments.m_nodeName);

            if(nodes.Count > 0)
            {
                Transform node = SharedData.RandomTransform(nodes);
                
                // A node of a wall used again keeps the decoration it has.
                if(node != null && node.childCount == 0)
                {
                    GameObject attachmentDummy = null;

                    // A prefab holder is used when one is given. Otherwise an empty object acts as
                    // the holder.
                    if(attachments.m_prefab != null)
                    {
                        attachmentDummy = SharedData.Instance(attachments.m_prefab) as GameObject;
                    }
                    else
                    {
                        attachmentDummy = new GameObject();
                    }
                    
                    attachmentDummy.transform.parent = node;
                    attachmentDummy.transform.localPosition = SharedData.Zero;
                    attachmentDummy.transform.localRotation = SharedData.Identity;
                    attachmentDummy.transform.localScale = SharedData.One;

                    // One of the named resources is picked at random, loaded and instanced inside
                    // the holder with its transform reset.
                    string attachmentString = SharedData.RandomString(attachments.m_resourceName);
                    GameObject attachmentPrefab = SharedData.Load(attachmentString) as GameObject;
                    GameObject goToSpawn = SharedData.Instance(attachmentPrefab) as GameObject;

                    goToSpawn.transform.parent = attachmentDummy.transform;
                    goToSpawn.transform.localPosition = SharedData.Zero;
                    goToSpawn.transform.localRotation = SharedData.Identity;
                    goToSpawn.transform.localScale = SharedData.One;

                    // Puts the whole attachment on the same layer as the node it hangs from.
                    attachmentDummy.transform.SetLayer(node.gameObject.layer);
                }
            }
        }
    }

	/// <summary>
	/// Heartbeat spawns a replacement once fewer than 3 walls remain.
	/// </summary>
	public void ResetWall(Wall InWall)
	{
		InWall.Despawn();
		m_walls.Remove(InWall);
	}
    
	private void NextX()
	{	
        float multiplier = 100f;

        float minNext = 0.75f;

		float platformMaxX = Mathf.Abs(m_maxPlatformPositionX);

		// Scales a roll in [-100, 100] down to a fraction of the x bound. For example, with a
		// bound of 4 a roll of 50 gives 2.
		float next = platformMaxX * SharedData.Randomize(-multiplier, multiplier);
		next /= multiplier;

        float distNext = next - m_lastPosition.x;
        distNext = Mathf.Abs(distNext);

        // The new x must differ from the last platform's x by more than 0.75. Otherwise it
        // re-rolls recursively.
        if(distNext > minNext)
        {
            m_globalPlatformInfo.m_coordX = next;
        }
		else
        {
            NextX();
        }
	}

	private void NextY()
	{
        float next = SharedData.Randomize(m_regionInfoPlatform.m_platformSpacingMin, m_regionInfoPlatform.m_platformSpacingMax);
        // Platforms only rise. Each one is placed a random spacing above the previous, using the
        // platform region's minimum and maximum.
        m_globalPlatformInfo.m_coordY += next;
	}

	public void ResetPlatform(Platform InPlatform)
	{
		// Only removes the platform from the list. Heartbeat refills the list up to 20.
		m_platforms.Remove(InPlatform);
	}

	private void SpawnPointOfInterest()
	{
		if((int)m_heightGainedInt > m_lastPositionPOI)
		{
			// Spawns at most one point of interest per scan. It is the first unspawned entry whose
			// height has been passed.
			for(int i = 0; i < Core.GameManager.ObjectManager.DataHolderPOI.m_pointOfInterest.Count; i++)
			{
				DataHolder_POI.PointOfInterestInfo poiInfo = Core.GameManager.ObjectManager.DataHolderPOI.m_pointOfInterest[i];

				if(!poiInfo.m_spawned && (int)m_heightGainedInt > poiInfo.m_height)
				{
					Quaternion qRot = Quaternion.Euler(poiInfo.m_rotation);

					//Spawn Point of Interest
					Transform poiT = SharedData.Spawn(poiInfo.m_prefab.transform, poiInfo.m_offset, qRot, "POI");
					PointOfInterest poi = poiT.gameObject.GetComponent<PointOfInterest>();
				    poi.SetPointOfInterest(poiInfo);

					if(poi.Moveable == null)
					{
					    poi.Moveable = poiT.gameObject.AddComponent<Moveable>();
					}
					// Placed at the entry's own offset, not at the platform cursor.
					poi.Moveable.InitValues(poiInfo.m_offset.x, poiInfo.m_offset.y, true);
				
					poiInfo.m_spawned = true;
				
					break;
				}
			}

			m_lastPositionPOI = (int)m_heightGainedInt;
		}
	}

	private void SpawnToast()
	{
		// At most one toast per call, so a jump past several thresholds is reported over several
		// calls.
		if((int)m_heightGainedInt >= m_lastPositionToast)
		{
			UI_Toast.Toast toast = new UI_Toast.Toast();
			toast.m_locKey = "Reached height of " + SharedData.FormatNumber(m_lastPositionToast);
			Core.GameManager.ObjectManager.Toast.AddToast(toast, false);
			m_lastPositionToast += m_lastPositionToastIncrement;
		}
	}

    private bool SpawnEnemy(Vector3 InPos)
    {
        int idx = GetPossibleEnemies();

        // A negative index means no enemy is due, and false tells SpawnNewPlatform to spawn a
        // platform there instead.
        if(idx >= 0)
        {
            DataHolder_Enemy.EnemyInfo info = Core.GameManager.ObjectManager.DataHolderEnemy.m_enemies[idx];
            Quaternion rot = Core.GameManager.ObjectManager.DataHolderEnemy.m_prefabEnemy.transform.rotation;
            
            // Every enemy comes from the same shared prefab. The entry only sets rotation,
            // shooting and move speed.
            Transform enemyT = SharedData.Spawn(Core.GameManager.ObjectManager.DataHolderEnemy.m_prefabEnemy.transform, InPos, rot, "Enemies");
            enemyT.localEulerAngles = info.m_rotation;
            Enemy enemy = enemyT.GetComponent<Enemy>();

            enemy.SetCanShoot(info.m_canShoot, info.m_fireSpeed, info.m_projectileSpeed);
            
            Moveable moveable = enemyT.gameObject.GetComponent<Moveable>();
            if(moveable == null)
			{
				moveable = enemyT.gameObject.AddComponent<Moveable>();
			}
			// The enemy sits at the current cursor position, which is where the platform would
			// have gone.
			moveable.InitValues(m_globalPlatformInfo.m_coordX, m_globalPlatformInfo.m_coordY, false);
			moveable.SetMoveSpeed(info.m_moveSpeed);

            return true;
        }

        return false;
    }

    private int GetBonus()
    {
        int bonus1 = -1;

        // Height of the platform being filled, in height units. It drives the pickup cooldown.
        int currentHeight = Mathf.FloorToInt(m_globalPlatformInfo.m_coordY * Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier);

        float nextHeight = m_lastPickupHeight - currentHeight;
        // A pickup is due once the stored next-pickup height is at or below the current height.
        if(nextHeight <= 0)
        {
            float random = SharedData.Randomize(100f);

            float percentage = 0f;

            UI_Menu.EModeType type = Core.GameManager.ObjectManager.Menu.ModeIdx;
            if(type == UI_Menu.EModeType.SPEED)
            {
                // The first entry whose m_percentage is at or above the roll wins, so the
                // percentages act as ascending cumulative limits. For example, with 20 and 60, a
                // roll of 45 picks the second entry.
                for(int i = 0; i < m_regionInfoPlatform.m_pickupsSpeedRun.Count; i++)
                {
                    percentage = m_regionInfoPlatform.m_pickupsSpeedRun[i].m_percentage;
                    if(random <= percentage)
                    {
                        bonus1 = m_regionInfoPlatform.m_pickupsSpeedRun[i].m_index;

                        int min = m_regionInfoPlatform.m_pickupSpeedRunHeightIncrementMin;
                        int max = m_regionInfoPlatform.m_pickupSpeedRunHeightIncrementMax;
                        // Speed runs use a random gap between min and max for the next pickup.
                        // Other modes use the region's fixed increment.
                        int increment = SharedData.Randomize(min, max);
                        m_lastPickupHeight = currentHeight + increment;

                        break;
                    }
                }
            }
            else
            {
                for(int i = 0; i < m_regionInfoPlatform.m_pickups.Count; i++)
                {
                    percentage = m_regionInfoPlatform.m_pickups[i].m_percentage;
                    if(random <= percentage)
                    {
                        bonus1 = m_regionInfoPlatform.m_pickups[i].m_index;
                        
                        m_lastPickupHeight = currentHeight + (int)m_regionInfoPlatform.m_pickupHeightIncrement;
                        
                        break;
                    }
                }
            }
        }
        
        return bonus1;
    }

    private int GetBonus2()
    {
        int bonus2 = -1;

        int currentHeight = Mathf.FloorToInt(m_globalPlatformInfo.m_coordY * Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier);

        float nextHeight = m_lastPickup2Height - currentHeight;

        UI_Menu.EModeType type = Core.GameManager.ObjectManager.Menu.ModeIdx;

        // Second pickups never appear in speed mode.
        if(nextHeight <= 0f && type != UI_Menu.EModeType.SPEED)
        {
            float random = SharedData.Randomize(100f);
        
            float percentage = 0f;
            for(int i = 0; i < m_regionInfoPlatform.m_pickups2.Count; i++)
            {
                percentage = m_regionInfoPlatform.m_pickups2[i].m_percentage;
                if(random <= percentage)
                {
                    bonus2 = m_regionInfoPlatform.m_pickups2[i].m_index;

                    // Re-rolls if index 6 comes up while a magnet is already active, or index 7
                    // while a shield is active.
                    if((bonus2 == 6 && Core.GameManager.ObjectManager.Player.Magnet != null) ||
                       (bonus2 == 7 && Core.GameManager.ObjectManager.Player.Shield != null))
                    {
                        Debug.Log("Cannot spawn " + bonus2 + ". Already equipped.");
                        return GetBonus2();
                    }

                    m_lastPickup2Height = currentHeight + (int)m_regionInfoPlatform.m_pickup2HeightIncrement;
                    
                    break;
                }
            }
        }

        return bonus2;
    }

	private void SpawnMonkey(Platform InPlatform)
	{
		bool canSpawnMonkey = false;
		DataHolder_Monkey.MonkeyInfo monkeyInfo = null;

		// Monkeys go only on unbreakable platforms that carry nothing yet.
		if(InPlatform.Attachment == null && InPlatform.m_type == Platform.EPlatformType.UNBREAKABLE)
		{
			int currentHeight = Mathf.FloorToInt(m_globalPlatformInfo.m_coordY * MoveLevelYMultiplier);
			float nextHeight = m_lastMonkeySpawn - currentHeight;

			for(int i = 0; i < Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeys.Count; i++)
			{
				monkeyInfo = Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeys[i];

                // Picks the region the same way SetRegionInfoPlatform does, so a monkey matches
                // the region the platforms come from.
                int regionIdx = -1;
                if(m_lastRegionSpawnHeight > (int)m_heightGainedInt)
                {
                    regionIdx = m_regionIndexPrior;
                }
                else
                {
                    regionIdx = m_regionIndex;    
                }

                // An entry qualifies when the monkey cooldown is over, the height has reached its
                // m_heightIncrement and its m_tileIndex matches the region. The first qualifying
                // entry wins.
                if(monkeyInfo != null && nextHeight <= 0f && currentHeight >= monkeyInfo.m_heightIncrement && regionIdx == monkeyInfo.m_tileIndex)
				{
					// Spawn-once entries are skipped after their first spawn until Initialize
					// clears m_didSpawn.
					if(monkeyInfo.m_spawnOnce)
					{
						if(!monkeyInfo.m_didSpawn)
						{
							m_lastMonkeySpawn = currentHeight + monkeyInfo.m_heightIncrement;
							
							canSpawnMonkey = true;
			
							monkeyInfo.m_didSpawn = true;

							break;
						}
					}
					else
					{
						m_lastMonkeySpawn = currentHeight + monkeyInfo.m_heightIncrement;
						
						canSpawnMonkey = true;
						
						break;
					}
				}
			}
		}

		if(!canSpawnMonkey)
		{
			return;
		}

		float xCoord = InPlatform.Moveable.Position.x;
		float yCoord = InPlatform.Moveable.Position.y;
				
		Vector3 pos = Vector3.zero;
		pos.x = xCoord;
		pos.y = yCoord;

		Transform monkeyT = SharedData.Spawn(Core.GameManager.ObjectManager.DataHolderMonkey.m_monkeyPrefab.transform, InPlatform.transform.position, SharedData.Identity, "Monkeys");
		Monkey monkey = monkeyT.GetComponent<Monkey>();
        monkey.GemIndex = monkeyInfo.m_gemIndex;
        monkey.GemAmount = monkeyInfo.m_gemAmount;

		// Parented to the platform so it moves with it, and set 0.4 above the platform's origin.
		monkeyT.transform.parent = InPlatform.gameObject.transform;

		Vector3 monkeyPos = SharedData.Zero;
		monkeyPos.y = 0.4f;
		monkeyT.localPosition = monkeyPos;
		monkeyT.localRotation = SharedData.Identity;

		InPlatform.SetAttachment(monkey);
	}

	private DataHolder_Platform.PlatformInfo GetPlatform()
	{
		List<int> possiblePlatforms = new List<int>();

		int idx = -1;
		float random = SharedData.Randomize(100f);

        UI_Menu.EModeType type = Core.GameManager.ObjectManager.Menu.ModeIdx;
        // Extreme mode uses a fixed set of platform indices for each region index instead of the
        // region data.
        if(type == UI_Menu.EModeType.EXTREME)
        {
            int index = -1;

            List<int> platformIndicies = new List<int>();

            switch(m_regionIndex)
            {
                case 0:
                    platformIndicies.Add(11);
                    break;
                case 1:
                    platformIndicies.Add(10);
                    platformIndicies.Add(11);
                    break;
                case 2:
                    platformIndicies.Add(33);
                    platformIndicies.Add(34);
                    break;
                case 3:
                    platformIndicies.Add(26);
                    break;
                case 4:
                    platformIndicies.Add(13);
                    break;
            }
            
            index = SharedData.RandomInt(platformIndicies);
            possiblePlatforms.Add(index);
        }
        else
        {
            for(int i = 0; i < m_regionInfoPlatform.m_platforms.Count; i++)
		    {
                // On a weighted turn only the first entry whose percentage covers the roll is a
                // candidate. On the other turn every entry is a candidate.
                if(m_randomPlatforms)
                {
				    int platformIdx = m_regionInfoPlatform.m_platforms[i].m_index;
				    float percentage = m_regionInfoPlatform.m_platforms[i].m_percentage;
				    if(random <= percentage)
				    {
					    possiblePlatforms.Add(platformIdx);
					    break;
				    }
                }
                else
                {
                    int platformIdx = m_regionInfoPlatform.m_platforms[i].m_index;
                    
                    possiblePlatforms.Add(platformIdx);
                }
			}
        }
		

        if(possiblePlatforms.Count > 0)
        {
            // The clamp keeps the index inside the list even if Randomize can return its upper
            // bound.
            idx = SharedData.Randomize(0, possiblePlatforms.Count);
            idx = Mathf.Clamp(idx, 0, possiblePlatforms.Count - 1);
        }
        else
        {
            // With no candidate it retries, and the retry rolls again.
            return GetPlatform();
        }


		DataHolder_Platform.PlatformInfo platformInfo = Core.GameManager.ObjectManager.DataHolderPlatform.m_platforms[possiblePlatforms[idx]];

        // Breakable platforms are rejected on non-weighted turns and re-picked, so every other
        // platform is a different type.
        if(!m_randomPlatforms && platformInfo.m_prefabPlatform.m_type == Platform.EPlatformType.BREAKABLE)
        {
            return GetPlatform();
        }
        
        // Takes the turn type before the toggle, so enemies are only tried after a weighted pick.
        m_canSpawnEnemy = m_randomPlatforms;
			
        m_randomPlatforms = !m_randomPlatforms;
		
		return platformInfo;
	}

	private void SpawnNewPlatform()
	{
		// NextX runs before m_lastPosition is updated, so the spacing check compares against the
		// previous platform.
		NextX();
		NextY();

		DataHolder_Platform.PlatformInfo platformInfo = GetPlatform();
		
		Vector3 pos = Vector3.zero;
		pos.x = m_globalPlatformInfo.m_coordX;
		pos.y = m_globalPlatformInfo.m_coordY;
		
		m_lastPosition = pos;
		
		// The cursor has already advanced, so an enemy takes this slot and leaves a gap where no
		// platform spawns.
		bool enemyDidSpawn = false;
        if(m_canSpawnEnemy)
        {
            enemyDidSpawn = SpawnEnemy(pos);
        }
		
		//Don't spawn platform on top of enemy
		if(enemyDidSpawn)
		{
			return;
		}
		
		Transform platformT = SharedData.Spawn(platformInfo.m_prefabPlatform.transform, pos, SharedData.Identity, "Platforms");
		Platform platform = null;

		platform = platformT.GetComponent<Platform>();
		
		if(platform.Moveable == null)
        {
            platform.Moveable = platform.gameObject.AddComponent<Moveable>();
        }

        platform.Moveable.InitValues(pos.x, pos.y, false);
        platform.Moveable.SetMoveSpeed(platform.m_moveSpeed);
		
        AddPlatformAttachment(platform);

        m_platforms.Add(platform);
    }

	private void AddPlatformAttachment(Platform InPlatform)
	{    
		// Order sets priority. Monkey first, then pickup (except in gems mode), then gem. Each one
		// skips a platform that already carries something, so a platform holds at most one of
		// them.
		SpawnMonkey(InPlatform);
        
        if(Core.GameManager.ObjectManager.Menu.ModeIdx != UI_Menu.EModeType.GEMS)
        {
		    SpawnBonus(InPlatform);
        }
        
		SpawnGem(InPlatform);
    }

    private int GetPossibleEnemies()
    {
        int returnIndex = -1;

        int currentHeight = Mathf.FloorToInt(m_globalPlatformInfo.m_coordY * Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier);
        
        float nextHeight = 0f;

        UI_Menu.EModeType type = Core.GameManager.ObjectManager.Menu.ModeIdx;

        nextHeight = m_lastEnemySpawnHeight - currentHeight;
        // The enemy cooldown works like the pickup one. Once it passes and the height reaches
        // m_enemyHeightIncrement, every enemy index of the region becomes a candidate.
        if(nextHeight <= 0)
        {    
            List<int> possibleIndexes = new List<int>();
            for(int i = 0; i < m_regionInfoPlatform.m_enemyIndexes.Count; i++)
            {                
                int index = m_regionInfoPlatform.m_enemyIndexes[i];
                if(currentHeight >= m_regionInfoPlatform.m_enemyHeightIncrement)
                {
                    // Extreme mode replaces every candidate with enemy index 3.
                    if(type == UI_Menu.EModeType.EXTREME)
                    {
                        possibleIndexes.Add(3);
                    }
                    else
                    {
                        possibleIndexes.Add(index);
                    }
                }
            }

            if(possibleIndexes.Count > 0)
            {
                returnIndex = SharedData.RandomInt(possibleIndexes);
                // The next enemy is only allowed m_enemyHeightIncrement higher than this one.
                m_lastEnemySpawnHeight = currentHeight + (int)m_regionInfoPlatform.m_enemyHeightIncrement;
            }
        }
		
        return returnIndex;
    }

	private void SpawnBonus(Platform InPlatform)
	{
		if(InPlatform.Attachment != null)
		{
			return;
		}
		
		bool canSpawn = false;
		
		// Only unbreakable platforms without an attachment can carry a pickup.
		if(InPlatform.Attachment == null && InPlatform.m_type == Platform.EPlatformType.UNBREAKABLE)
		{
			canSpawn = true;
		}
		
		if(!canSpawn)
		{
			return;
		}

        int bonus1 = GetBonus();
        if(bonus1 >= 0)
        {
            SpawnPickup(InPlatform, bonus1);
        }
	}

	private void SpawnBonus2(Platform InPlatform)
	{
		if(InPlatform.Attachment != null)
		{
			return;
		}
		
		bool canSpawn = false;
		
		if(InPlatform.Attachment == null && InPlatform.m_type == Platform.EPlatformType.UNBREAKABLE)
		{
			canSpawn = true;
		}
		
		if(!canSpawn)
		{
			return;
		}

        int bonus2 = GetBonus2();
        if(bonus2 >= 0)
        {
            SpawnPickup(InPlatform, bonus2);
        }
    }

	/// <summary>
	/// Parents the pickup to the platform at the pickup's own offsets and records the pickup index
	/// as its id, which is the index BonusUsed expects.
	/// </summary>
	private Bonus SpawnPickup(Platform InPlatform, int InIndex)
    {
        DataHolder_Pickup.PickupInfo info = Core.GameManager.ObjectManager.DataHolderPickup.m_pickups[InIndex];
        Transform pickupT = SharedData.Spawn(info.m_pickupPrefab.transform, InPlatform.transform.position, SharedData.Identity, "Pickups");
        Bonus bonus = pickupT.GetComponent<Bonus>();
        pickupT.parent = InPlatform.gameObject.transform;
        pickupT.transform.localPosition = bonus.m_posOffset;
        pickupT.transform.localEulerAngles = bonus.m_rotOffset;
        bonus.m_platformParent = InPlatform;
        bonus.m_id = InIndex;
        InPlatform.SetAttachment(bonus);

        return bonus;
    }

	private void SpawnGem(Platform InPlatform)
	{
        // Gems need a jumpable platform that carries nothing yet.
        if(!InPlatform.m_jumpable || InPlatform.Attachment != null)
        {
            return;
        }

        UI_Menu.EModeType type = Core.GameManager.ObjectManager.Menu.ModeIdx;
		bool canSpawnGem = false;

        // A gem appears when the roll is below the region's m_randomGemPercent. Gems mode always
        // spawns one.
        float random = SharedData.Randomize(100f);
        if(random < m_regionInfoPlatform.m_randomGemPercent)
        {
            canSpawnGem = true;
        }

        if(!canSpawnGem && type == UI_Menu.EModeType.GEMS)
        {
            canSpawnGem = true;
        }

        if(!canSpawnGem)
        {
            return;
        }

        DataHolder_Gem.GemInfo gemInfo = null;

        List<int> possibleIndexes = new List<int>();
        for(int i = 0; i < m_regionInfoPlatform.m_gemIndexes.Count; i++)
        {
            int index = m_regionInfoPlatform.m_gemIndexes[i];
            possibleIndexes.Add(index);
        }

        // Every gem index listed for the region has the same chance.
        int gemIndex = SharedData.RandomInt(possibleIndexes);
        gemInfo = Core.GameManager.ObjectManager.DataHolderGem.m_gems[gemIndex];

		Transform gemT = SharedData.Spawn(gemInfo.m_gemPrefab.transform, InPlatform.transform.position, SharedData.Identity, "Pickups");
		Bonus_Gem gem = gemT.GetComponent<Bonus_Gem>();
		gemT.parent = InPlatform.gameObject.transform;
		gemT.transform.localPosition = gem.m_posOffset;
		gemT.transform.localRotation = SharedData.Identity;
		
		gem.m_platformParent = InPlatform;
		
		InPlatform.SetAttachment(gem);
	}

	public void BonusUsed(int InID)
	{
		// The id must be below the pickup count, because Initialize sizes the list to that count.
		m_bonusesUsed[InID] += 1;
	}

	[Serializable]
	public class GlobalPlatformInfo
	{
		public float m_coordX;
		public float m_coordY;
	}
}
