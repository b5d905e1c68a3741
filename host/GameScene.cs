// The start: the "Game" scene, built in code as the Unity scene and its prefabs would hold it:
// the GameManager with its ObjectManager, the pools, the camera rig, the player with its avatar,
// the level manager, the UI screens, the data holders and the prefab templates. Art is blank
// placeholders (objects with a renderer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Builds the "Game" scene. BuildScene is the engine's scene builder (EngineLoop.SceneBuilder):
/// it builds this scene for "Game" and nothing (an empty scene) for other names. While the engine
/// loads a scene, components wait for Awake until the builder is done, so every reference is set
/// before any script wakes; roots wake in the order they are made (the GameManager first).
/// Prefab templates live under an inactive "Prefabs" root: they never wake, and their clones
/// (Instantiate, pools) are active.
/// </summary>
public static partial class GameScene
{
	#region Constants
	public const string SceneName = "Game";

	/// <summary>
	/// Names of the objects that are panels or popups, listed by the host's `show` (besides every
	/// object named m_popup*).
	/// </summary>
	public static readonly List<string> PanelNames = new List<string>
	{
		"m_options", "m_tutorial", "m_modeStart", "m_modeEnd", "m_revivePanel", "m_leaderboardGO",
		"m_summaryGO", "m_unlocksGO", "m_notLoggedIn", "m_itemDetails", "m_details",
	};

	/// <summary>
	/// Scene-object fields that the generic pass leaves empty: the game sets them at run time.
	/// </summary>
	private static readonly List<string> RuntimeFields = new List<string>
	{
		"m_introCameraTransform", "AttachmentOffset", "m_rotator", "m_blades", "centeredObject",
		"m_accessoryHead", "m_accessoryBody", "m_accessoryFeet", "m_platformParent", "m_gemAttached",
		"m_centeredObject",
	};
	#endregion

	#region Variables
	private static Transform m_prefabRoot;
	private static ObjectManager m_objects;
	#endregion

	#region Properties
	/// <summary>
	/// The ObjectManager of the scene built last.
	/// </summary>
	public static ObjectManager Objects
	{
		get { return m_objects; }
	}
	#endregion

	#region Build
	/// <summary>
	/// The engine's scene builder: "Game" builds the game scene, any other name an empty scene.
	/// </summary>
	public static void BuildScene(string InSceneName)
	{
		if (InSceneName == SceneName)
		{
			Build();
		}
	}

	/// <summary>
	/// Makes every object of the game scene. Each root is built inactive and switched on at the
	/// end, in order, so no script wakes before everything is wired (inside a scene load the engine
	/// wakes them after the builder anyway, in the same order).
	/// </summary>
	public static void Build()
	{
		// Roots in wake order: the GameManager (it builds the Core) before every script that uses it.
		m_roots.Clear();
		GameObject gameManagerGO = NewRoot("GameManager");
		GameManager gameManager = gameManagerGO.AddComponent<GameManager>();
		ObjectManager objects = gameManagerGO.AddComponent<ObjectManager>();
		gameManager.ObjectManager = objects;
		m_objects = objects;

		GameObject prefabs = NewRoot("Prefabs");
		m_prefabRoot = prefabs.transform;

		BuildPools();
		BuildDataHolders(objects, gameManagerGO.transform);
		BuildPrefabs(objects);
		FillData(objects);

		// Actors: the level manager first, so its Initialize (which spawns the first wall and sets
		// the intro camera locator) runs before the camera rig's first heartbeat.
		objects.LevelManager = NewRoot("LevelManager").AddComponent<LevelManager>();
		objects.Player = BuildPlayer(objects);
		objects.Cameras = BuildCameras();

		BuildUI(objects);

		// Whatever an artist's scene would still hold: placeholders for every empty reference.
		List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		foreach (GameObject root in m_roots)
		{
			CollectScripts(root.transform, scripts);
		}
		for (int i = 0; i < scripts.Count; i++)
		{
			FillReferences(scripts[i]);
		}

		foreach (GameObject root in m_roots)
		{
			if (root != prefabs)
			{
				root.SetActive(true);
			}
		}
		m_roots.Clear();
	}
	#endregion

	#region Pools
	/// <summary>
	/// The seven pools the level spawns from, each on its own object at the origin.
	/// </summary>
	private static void BuildPools()
	{
		GameObject pools = NewRoot("Pools");
		foreach (string name in Enum.GetNames(typeof(SharedData.EObjectPool)))
		{
			GameObject poolGO = NewChild(name, pools.transform);
			SpawnPool pool = poolGO.AddComponent<SpawnPool>();
			pool.poolName = name;
		}
	}
	#endregion

	#region Camera and player
	/// <summary>
	/// The camera rig: an Actor_Camera_Parent that glides between the menu and game framings, with
	/// the perspective main camera under it.
	/// </summary>
	private static Actor_Camera_Parent BuildCameras()
	{
		GameObject rig = NewRoot("Cameras");
		// The rig glides to the menu framing at once.
		rig.transform.position = new Vector3(0f, 4f, 6.5f);
		Actor_Camera_Parent cameras = rig.AddComponent<Actor_Camera_Parent>();
		cameras.m_menuCameraPosition = new Vector3(0f, 0f, 0f);
		cameras.m_gameCameraPosition = new Vector3(0f, 4f, -10f);
		cameras.m_menuHeadCameraPosition = new Vector3(0f, 0.6f, -2f);
		cameras.m_menuFeetCameraPosition = new Vector3(0f, -1f, -2f);

		GameObject cameraGO = NewChild("Main Camera", rig.transform);
		cameraGO.tag = "MainCamera";
		Camera camera = cameraGO.AddComponent<Camera>();
		camera.fieldOfView = 60f;
		camera.nearClipPlane = 0.3f;
		camera.farClipPlane = 1000f;
		return cameras;
	}

	/// <summary>
	/// The player: an Actor_Player whose first child is its avatar (AnimalObject, which makes its
	/// Animation, offset base, body and attach points when it wakes), with the clips the animation
	/// data names, its effects and its collision box.
	/// </summary>
	private static Actor_Player BuildPlayer(ObjectManager InObjects)
	{
		GameObject playerGO = NewRoot("Player");
		playerGO.layer = LayerMask.NameToLayer("Player");
		Actor_Player player = playerGO.AddComponent<Actor_Player>();
		player.m_isPlayer = true;
		player.m_jumpable = false;
		player.m_width = 0.5f;
		player.m_height = 0.3f;
		player.m_offset = new Vector3(0f, 0.15f, 0f);

		GameObject avatarGO = NewChild("Avatar", playerGO.transform);
		avatarGO.layer = playerGO.layer;
		AnimalObject avatar = avatarGO.AddComponent<AnimalObject>();
		Animation animation = avatarGO.AddComponent<Animation>();
		AddClips(animation, AnimationClipNames(InObjects.DataHolderAnimation));
		player.m_animalObject = avatar;

		GameObject invincible = NewChild("m_fxInvincible", playerGO.transform);
		player.m_fxInvincible = invincible.AddComponent<ParticleSystem>();

		player.m_fxJump = m_fx["FX_Jump"];
		player.m_fxDestruct = m_fx["FX_Destruct"];
		player.m_fxDeath = m_fx["FX_Death"];
		player.m_fxImpact = m_fx["FX_Impact"];
		player.m_fxImpactEnemy = m_fx["FX_ImpactEnemy"];
		player.m_fxImpactProjectile = m_fx["FX_ImpactProjectile"];
		player.m_fxArmor = m_fx["FX_Armor"];
		player.m_fxShieldHitTiny = m_fx["FX_ShieldHitTiny"];
		player.m_fxShieldHitSmall = m_fx["FX_ShieldHitSmall"];
		player.m_fxShieldHit = m_fx["FX_ShieldHit"];
		player.m_fxShieldHitLarge = m_fx["FX_ShieldHitLarge"];
		player.m_fxShieldHitGiant = m_fx["FX_ShieldHitGiant"];
		player.m_balloon = m_balloon;
		player.m_fxBalloonPop = NewPrefab("FX_BalloonPop", true);
		return player;
	}

	/// <summary>
	/// Every clip name the animation data holds (the avatar's Animation must have them all).
	/// </summary>
	private static List<string> AnimationClipNames(DataHolder_Animation InData)
	{
		List<string> names = new List<string>
		{
			InData.m_fall, InData.m_deathFall, InData.m_hitReact, InData.m_jumpSpring, InData.m_jumpFan,
			InData.m_jumpTrampoline, InData.m_jumpCannon, InData.m_jumpRocket, InData.m_jetpack,
			InData.m_reviveIdle, InData.m_start, InData.m_startIdle, InData.m_shopMoveIn, InData.m_shopMove,
			InData.m_shopMoveOut,
		};
		names.AddRange(InData.m_jump);
		names.AddRange(InData.m_shopHead);
		names.AddRange(InData.m_shopArms);
		names.AddRange(InData.m_shopBack);
		names.AddRange(InData.m_shopShoes);
		names.AddRange(InData.m_shopIdles);
		names.AddRange(InData.m_shopTouches);
		return names;
	}
	#endregion

	#region Objects
	private static readonly List<GameObject> m_roots = new List<GameObject>();

	/// <summary>
	/// A scene root, inactive until Build is done (kept for the placeholder pass).
	/// </summary>
	private static GameObject NewRoot(string InName)
	{
		GameObject go = new GameObject(InName);
		go.SetActive(false);
		m_roots.Add(go);
		return go;
	}

	private static GameObject NewChild(string InName, Transform InParent)
	{
		GameObject go = new GameObject(InName);
		go.transform.parent = InParent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = InParent.gameObject.layer;
		return go;
	}

	private static T NewChild<T>(string InName, Transform InParent) where T : Component
	{
		return NewChild(InName, InParent).AddComponent<T>();
	}

	/// <summary>
	/// A prefab template: an object (active itself) under the inactive "Prefabs" root, optionally
	/// with a blank model (a child with a renderer) as its first child.
	/// </summary>
	private static GameObject NewPrefab(string InName, bool InWithModel)
	{
		GameObject go = NewChild(InName, m_prefabRoot);
		if (InWithModel)
		{
			NewModel(go.transform);
		}
		return go;
	}

	/// <summary>
	/// A blank model: a "Model" child with a renderer (the art placeholder).
	/// </summary>
	private static GameObject NewModel(Transform InParent)
	{
		GameObject model = NewChild("Model", InParent);
		model.AddComponent<MeshRenderer>();
		return model;
	}

	/// <summary>
	/// Clips of the given names on the Animation; each lasts a second (the start clip's length is
	/// the delay before the opening jump).
	/// </summary>
	private static void AddClips(Animation InAnimation, IEnumerable<string> InNames)
	{
		foreach (string name in InNames)
		{
			if (string.IsNullOrEmpty(name) || InAnimation[name] != null)
			{
				continue;
			}
			InAnimation.AddClip(new AnimationClip(name, 1f), name);
		}
	}

	private static void CollectScripts(Transform InTransform, List<MonoBehaviour> OutScripts)
	{
		OutScripts.AddRange(InTransform.GetComponents<MonoBehaviour>());
		for (int i = 0; i < InTransform.childCount; i++)
		{
			CollectScripts(InTransform.GetChild(i), OutScripts);
		}
	}
	#endregion

	#region Placeholder pass
	/// <summary>
	/// For a script of the game: every empty reference field of an engine or UI type (GameObject,
	/// Transform, labels, sprites, tweens, grids, inputs, sliders ...) gets a new child object that
	/// carries that component, named after the field; every empty list gets an empty list; and the
	/// serializable classes it holds get the same treatment. References to the game's own scripts
	/// are wired by hand and left alone here.
	/// </summary>
	private static void FillReferences(MonoBehaviour InScript)
	{
		if (InScript == null || InScript.GetType().Assembly != typeof(ObjectManager).Assembly)
		{
			return;
		}
		// A screen's widgets hang under its root object (shown and hidden with it) when it has one.
		Transform parent = InScript.transform;
		FieldInfo rootField = InScript.GetType().GetField("m_root", BindingFlags.Public | BindingFlags.Instance);
		if (rootField != null && rootField.FieldType == typeof(GameObject))
		{
			GameObject root = (GameObject)rootField.GetValue(InScript);
			if (root != null)
			{
				parent = root.transform;
			}
		}
		FillObject(InScript, InScript.GetType(), parent, "");
	}

	private static void FillObject(object InTarget, System.Type InType, Transform InParent, string InPrefix)
	{
		foreach (FieldInfo field in SerializedFields(InType))
		{
			System.Type fieldType = field.FieldType;
			object value = field.GetValue(InTarget);

			if (RuntimeFields.Contains(field.Name))
			{
				continue;
			}

			if (typeof(UnityEngine.Object).IsAssignableFrom(fieldType))
			{
				if ((UnityEngine.Object)value == null)
				{
					UnityEngine.Object placeholder = NewPlaceholder(fieldType, InPrefix + field.Name, InParent);
					if (placeholder != null)
					{
						field.SetValue(InTarget, placeholder);
					}
				}
			}
			else if (value == null && fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
			{
				field.SetValue(InTarget, Activator.CreateInstance(fieldType));
			}
			else if (value == null && fieldType.IsArray)
			{
				field.SetValue(InTarget, Array.CreateInstance(fieldType.GetElementType(), 0));
			}
			else if (value != null && fieldType.IsClass && fieldType != typeof(string) && fieldType.Assembly == typeof(ObjectManager).Assembly && fieldType.GetCustomAttribute<SerializableAttribute>() != null && !typeof(IEnumerable).IsAssignableFrom(fieldType))
			{
				FillObject(value, fieldType, InParent, InPrefix + field.Name + ".");
			}
		}
	}

	/// <summary>
	/// The fields Unity would serialize: public ones and [SerializeField] private ones, minus
	/// [NonSerialized], over the whole class chain.
	/// </summary>
	private static List<FieldInfo> SerializedFields(System.Type InType)
	{
		List<FieldInfo> fields = new List<FieldInfo>();
		for (System.Type t = InType; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (field.GetCustomAttribute<NonSerializedAttribute>() != null || field.IsInitOnly)
				{
					continue;
				}
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
				{
					continue;
				}
				fields.Add(field);
			}
		}
		return fields;
	}

	/// <summary>
	/// A new child object for a reference of an engine or UI type, with the parts that type needs
	/// beside it (a label under a localizer or an input, a panel beside a draggable panel). Null for
	/// the game's own scripts, avatar parts and assets (shaders, materials, textures).
	/// </summary>
	private static UnityEngine.Object NewPlaceholder(System.Type InType, string InName, Transform InParent)
	{
		if (InType.Assembly == typeof(ObjectManager).Assembly || InType.IsAbstract)
		{
			return null;
		}
		if (InType == typeof(AnimalObject) || InType == typeof(AnimalAttachedAccessory))
		{
			return null;
		}
		if (InType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(InType))
		{
			return null;
		}

		GameObject go = NewChild(InName, InParent);
		if (InName.StartsWith("m_popup"))
		{
			go.SetActive(false);
		}
		if (InType == typeof(GameObject))
		{
			return go;
		}
		if (InType == typeof(Transform))
		{
			return go.transform;
		}
		if (InType == typeof(UILocalize))
		{
			go.AddComponent<UILabel>();
		}
		else if (InType == typeof(UIDraggablePanel))
		{
			go.AddComponent<UIPanel>();
		}
		Component component = go.AddComponent(InType);
		if (InType == typeof(UIInput))
		{
			((UIInput)component).label = NewChild<UILabel>("Label", go.transform);
		}
		else if (component is UITweener)
		{
			// Tweens that code plays wait disabled until then.
			((UITweener)component).enabled = false;
		}
		return component;
	}
	#endregion
}
