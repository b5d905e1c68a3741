using System.Collections.Generic;
using System.Globalization;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Shared helpers for every script: constants, random picks, pool spawning, instancing and
/// resources, visibility and rect tests, UI activation and tweens, audio, number and time text, and
/// scene loading behind the loading screen.
/// </summary>
public static class SharedData
{
	#region Enums
	/// <summary>
	/// The object pools; each name is the pool's name in the PoolManager.
	/// </summary>
	public enum EObjectPool
	{
		FX,
		Platforms,
		Walls,
		POI,
		Enemies,
		Monkeys,
		Pickups
	}

	/// <summary>
	/// Menu sounds (stored in scene data, so new values go at the end).
	/// </summary>
	public enum EMenuAudio
	{
		TOAST,
		UNLOCK
	}
	#endregion

	#region Constants
	/// <summary>
	/// The Resources path of the loading screen prefab (a UI_Loading with its alpha tweens).
	/// </summary>
	public const string LoadingScreenResource = "UI_Loading";

	/// <summary>
	/// Seconds the caret of a selected input stays shown, then hidden.
	/// </summary>
	private const float CaratBlinkTime = 0.5f;

	private const string CaratChar = "|";
	#endregion

	#region Variables
	/// <summary>
	/// The loading screen made by SetLoading for the load under way; cleared by SetLoadComplete.
	/// </summary>
	private static UI_Loading m_loadingScreen = null;
	#endregion

	#region Properties
	public static Vector3 Zero
	{
		get { return Vector3.zero; }
	}

	public static Vector3 One
	{
		get { return Vector3.one; }
	}

	public static Quaternion Identity
	{
		get { return Quaternion.identity; }
	}
	#endregion

	#region Random
	/// <summary>
	/// A whole number from InMin up to but not including InMax (InMin when InMax is not above it).
	/// </summary>
	public static int Randomize(int InMin, int InMax)
	{
		if (InMax <= InMin)
		{
			return InMin;
		}
		return Random.Range(InMin, InMax);
	}

	/// <summary>
	/// A number from 0 to InMax.
	/// </summary>
	public static float Randomize(float InMax)
	{
		return Random.Range(0f, InMax);
	}

	/// <summary>
	/// A number from InMin to InMax.
	/// </summary>
	public static float Randomize(float InMin, float InMax)
	{
		return Random.Range(InMin, InMax);
	}

	/// <summary>
	/// A random element of the list (not an index); -1 for an empty list.
	/// </summary>
	public static int RandomInt(List<int> InList)
	{
		return RandomElement(InList, -1);
	}

	/// <summary>
	/// A random element of the list; "" for an empty list.
	/// </summary>
	public static string RandomString(List<string> InList)
	{
		return RandomElement(InList, string.Empty);
	}

	/// <summary>
	/// A random wall prefab of the list; null for an empty list.
	/// </summary>
	public static Wall RandomWall(List<Wall> InList)
	{
		return RandomElement(InList, null);
	}

	/// <summary>
	/// A random transform of the list; null for an empty list.
	/// </summary>
	public static Transform RandomTransform(List<Transform> InList)
	{
		return RandomElement(InList, null);
	}

	private static T RandomElement<T>(List<T> InList, T InEmpty)
	{
		if (InList == null || InList.Count == 0)
		{
			return InEmpty;
		}
		return InList[Randomize(0, InList.Count)];
	}
	#endregion

	#region Pools
	/// <summary>
	/// Takes an instance of InPrefab from the named pool (it gets OnSpawned) and returns its
	/// transform.
	/// </summary>
	public static Transform Spawn(Transform InPrefab, Vector3 InPosition, Quaternion InRotation, string InPool)
	{
		return PoolManager.Pools[InPool].Spawn(InPrefab, InPosition, InRotation);
	}

	/// <summary>
	/// Hands an instance back to the named pool (it gets OnDespawned). An instance that pool has
	/// not spawned (already despawned, or never taken from it) is left alone, so a second despawn
	/// in the same frame does nothing.
	/// </summary>
	public static void Despawn(Transform InInstance, string InPool)
	{
		if (InInstance == null)
		{
			return;
		}

		SpawnPool pool = PoolManager.Pools[InPool];
		if (!pool.IsSpawned(InInstance))
		{
			return;
		}

		pool.Despawn(InInstance);
	}

	/// <summary>
	/// Spawns InCount copies of the effect from the "FX" pool at the object's position. Nothing
	/// happens without an effect or an object.
	/// </summary>
	public static void SpawnFX(FX InFX, GameObject InAt, int InCount = 1)
	{
		if (InFX == null || InAt == null)
		{
			return;
		}

		for (int i = 0; i < InCount; i++)
		{
			Spawn(InFX.transform, InAt.transform.position, Identity, EObjectPool.FX.ToString());
		}
	}

	/// <summary>
	/// Every Actor under InRoot, at any depth; the root's own actors only with InIncludeRoot.
	/// </summary>
	public static List<Actor> GetAllChildActors(Transform InRoot, bool InIncludeRoot)
	{
		List<Actor> actors = new List<Actor>();
		if (InIncludeRoot)
		{
			actors.AddRange(InRoot.GetComponents<Actor>());
		}

		for (int i = 0; i < InRoot.childCount; i++)
		{
			actors.AddRange(GetAllChildActors(InRoot.GetChild(i), true));
		}

		return actors;
	}
	#endregion

	#region Objects
	/// <summary>
	/// A new copy of InObject (not pooled); null without one.
	/// </summary>
	public static Object Instance(Object InObject)
	{
		return InObject == null ? null : Object.Instantiate(InObject);
	}

	public static Object Instance(Object InObject, Vector3 InPosition, Quaternion InRotation)
	{
		return InObject == null ? null : Object.Instantiate(InObject, InPosition, InRotation);
	}

	public static Object Load(string InPath)
	{
		return Resources.Load(InPath);
	}

	public static void Unload()
	{
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Activates or deactivates the object; nothing happens without one.
	/// </summary>
	public static void SetActive(GameObject InObject, bool InActive)
	{
		if (InObject == null)
		{
			return;
		}
		InObject.SetActive(InActive);
	}

	/// <summary>
	/// Activates or deactivates a UI object, only when its state changes; nothing happens without
	/// one. Called for many widgets every frame.
	/// </summary>
	public static void SetActiveUI(GameObject InObject, bool InActive)
	{
		if (InObject == null || InObject.activeSelf == InActive)
		{
			return;
		}
		InObject.SetActive(InActive);
	}
	#endregion

	#region Tests
	/// <summary>
	/// True when any of the renderers is visible to a camera.
	/// </summary>
	public static bool IsVisible(Renderer[] InRenderers)
	{
		for (int i = 0; i < InRenderers.Length; i++)
		{
			if (InRenderers[i] != null && InRenderers[i].isVisible)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the two rects overlap in X and Y. A rect without width or height overlaps
	/// nothing (the pickups zero their size to stop colliding). Touching edges do not overlap.
	/// </summary>
	public static bool IntersectRect(Rect InA, Rect InB)
	{
		if (InA.width <= 0f || InA.height <= 0f || InB.width <= 0f || InB.height <= 0f)
		{
			return false;
		}

		return InA.x < InB.x + InB.width && InB.x < InA.x + InA.width &&
			InA.y < InB.y + InB.height && InB.y < InA.y + InA.height;
	}

	public static Vector3 VectorAdd(Vector3 InA, Vector3 InB)
	{
		return InA + InB;
	}
	#endregion

	#region UI
	/// <summary>
	/// Plays the tween forward or back, from its start with InReset; nothing happens without one.
	/// </summary>
	public static void PlayTween(UITweener InTween, bool InForward, bool InReset = false)
	{
		if (InTween == null)
		{
			return;
		}

		if (InReset)
		{
			InTween.Reset();
		}
		InTween.Play(InForward);
	}

	/// <summary>
	/// Blinks the caret of a selected input: shown for CaratBlinkTime seconds, then hidden as long.
	/// </summary>
	public static void BlinkCarat(UIInput InInput)
	{
		bool shown = ((int)(Time.time / CaratBlinkTime)) % 2 == 0;
		string carat = shown ? CaratChar : string.Empty;
		if (InInput.caratChar != carat)
		{
			InInput.caratChar = carat;
			// Setting the text again redraws the label with the new caret.
			InInput.text = InInput.text;
		}
	}

	/// <summary>
	/// Whole number with thousands grouped, e.g. 12345 gives "12,345".
	/// </summary>
	public static string FormatNumber(int InNumber)
	{
		return InNumber.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The number rounded to a whole one, thousands grouped.
	/// </summary>
	public static string FormatNumber(float InNumber)
	{
		return FormatNumber(Mathf.RoundToInt(InNumber));
	}

	/// <summary>
	/// Seconds as minutes and seconds, e.g. 75.8 gives "1:15"; below zero counts as zero.
	/// </summary>
	public static string FormatTime(float InSeconds)
	{
		int total = Mathf.FloorToInt(Mathf.Max(0f, InSeconds));
		int minutes = total / 60;
		int seconds = total % 60;
		return minutes.ToString(CultureInfo.InvariantCulture) + ":" + seconds.ToString("00", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Seconds as minutes, seconds and milliseconds, e.g. 75.25 gives "1:15.250"; below zero
	/// counts as zero.
	/// </summary>
	public static string FormatTimeMili(float InSeconds)
	{
		int totalMilliseconds = Mathf.FloorToInt(Mathf.Max(0f, InSeconds) * 1000f);
		int minutes = totalMilliseconds / 60000;
		int seconds = (totalMilliseconds / 1000) % 60;
		int milliseconds = totalMilliseconds % 1000;
		return minutes.ToString(CultureInfo.InvariantCulture) + ":" + seconds.ToString("00", CultureInfo.InvariantCulture) + "." + milliseconds.ToString("000", CultureInfo.InvariantCulture);
	}
	#endregion

	#region Audio
	public static AudioObject PlayAudio(string InAudioId)
	{
		return AudioController.Play(InAudioId);
	}

	/// <summary>
	/// Stops every playing instance of the audio item, fading out over InFadeOut seconds.
	/// </summary>
	public static void StopAudio(string InAudioId, float InFadeOut = 0f)
	{
		AudioController.Stop(InAudioId, InFadeOut);
	}

	public static void PlayMusic(string InAudioId)
	{
		AudioController.PlayMusic(InAudioId);
	}

	public static bool AudioIsPlaying(string InAudioId)
	{
		return AudioController.IsPlaying(InAudioId);
	}

	public static void PlayMenuAudio(EMenuAudio InAudio)
	{
		PlayAudio(InAudio == EMenuAudio.TOAST ? "Menu Toast" : "Menu Unlock");
	}
	#endregion

	#region Scene Loading
	/// <summary>
	/// Loads a scene behind the loading screen: stores the name in StatManager.Scene, where the
	/// UI_Loading screen reads it once faded in, and shows the screen if the caller has not already.
	/// </summary>
	public static void LoadLevel(string InScene)
	{
		Core.StatManager.Scene = InScene;
		SetLoading();
	}

	/// <summary>
	/// Shows the loading screen: instantiates the UI_Loading prefab from Resources, which keeps
	/// itself across the load, fades in, loads StatManager.Scene and fades out. Does nothing while a
	/// screen for the current load exists.
	/// </summary>
	public static void SetLoading()
	{
		if (m_loadingScreen == null)
		{
			m_loadingScreen = ((GameObject)Instance(Load(LoadingScreenResource))).GetComponent<UI_Loading>();
		}
	}

	/// <summary>
	/// Called by GameManager.Awake once the new scene is built: the load under way is over. The
	/// screen fades itself out and goes; the next SetLoading makes a new one.
	/// </summary>
	public static void SetLoadComplete()
	{
		m_loadingScreen = null;
	}
	#endregion
}
