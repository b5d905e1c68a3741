// Stand-in for UnityEngine (Unity 4 era): the headless engine loop that plays Unity's part frame by frame
// (lifecycle messages, coroutines, deferred Destroy, scene loading), driven by the host and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Runs the scene: each Frame is FrameTime of game time in Unity's order (pending Start, Update,
	/// coroutines, animation time, LateUpdate, end-of-frame coroutines, Destroy, scene load).
	/// </summary>
	public static class EngineLoop
	{
		#region Types
		/// <summary>
		/// A Destroy(obj, delay) waiting for its time.
		/// </summary>
		private sealed class ScheduledDestroy
		{
			public Object m_object;
			public double m_time;
		}
		#endregion

		#region Fields
		public const float FrameTime = 1f / 60f;

		/// <summary>
		/// Set by the host: builds the named scene's objects (called by scene loads).
		/// </summary>
		public static Action<string> SceneBuilder;

		private static List<GameObject> m_gameObjects = new List<GameObject>();
		private static List<MonoBehaviour> m_behaviours = new List<MonoBehaviour>();
		private static List<Component> m_ticking = new List<Component>();
		private static List<Camera> m_cameras = new List<Camera>();
		private static List<Object> m_destroyQueue = new List<Object>();
		private static List<ScheduledDestroy> m_scheduledDestroys = new List<ScheduledDestroy>();

		private static string m_pendingLevel;
		private static AsyncOperation m_pendingLevelOperation;
		/// <summary>True while the scene builder runs: new components wait for Awake until it is done.</summary>
		private static bool m_loadingScene;
		private static bool m_inFrame;
		private static bool m_quitRequested;
		private static bool m_quitSent;
		private static int m_exceptionCount;
		private static Exception m_lastException;
		#endregion

		#region Public contract
		/// <summary>
		/// True once the application asked to quit (Application.Quit or ApplicationQuit).
		/// </summary>
		public static bool QuitRequested
		{
			get { return m_quitRequested; }
		}

		/// <summary>
		/// How many exceptions scripts threw into the engine since Reset (each is logged and the frame goes on,
		/// like Unity).
		/// </summary>
		public static int ExceptionCount
		{
			get { return m_exceptionCount; }
		}

		public static Exception LastException
		{
			get { return m_lastException; }
		}

		/// <summary>
		/// Destroys every object (without messages), and clears time, input, keyboard, quit flag and pending
		/// loads; PlayerPrefs are reloaded from the save folder and the network state from GAME_OFFLINE.
		/// </summary>
		public static void Reset()
		{
			for (int i = 0; i < m_gameObjects.Count; ++i)
			{
				GameObject go = m_gameObjects[i];
				go.m_destroyed = true;
				for (int c = 0; c < go.m_components.Count; ++c)
				{
					go.m_components[c].m_destroyed = true;
				}
			}
			m_gameObjects = new List<GameObject>();
			m_behaviours = new List<MonoBehaviour>();
			m_ticking = new List<Component>();
			m_cameras = new List<Camera>();
			m_destroyQueue = new List<Object>();
			m_scheduledDestroys = new List<ScheduledDestroy>();
			m_pendingLevel = null;
			m_pendingLevelOperation = null;
			m_loadingScene = false;
			m_inFrame = false;
			m_quitRequested = false;
			m_quitSent = false;
			m_exceptionCount = 0;
			m_lastException = null;
			Coroutines.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			QualitySettings.Reset();
			PlayerPrefs.Reload();
			Resources.Reset();
			TouchScreenKeyboard.Reset();
		}

		/// <summary>
		/// Runs one frame of FrameTime game time.
		/// </summary>
		public static void Frame()
		{
			if (m_inFrame)
			{
				return;
			}
			m_inFrame = true;
			try
			{
				Time.BeginFrame();
				Input.BeginFrame();
				StartPass();
				UpdatePass("Update");
				Coroutines.Run(false);
				TickPass();
				UpdatePass("LateUpdate");
				Coroutines.Run(true);
				RunScheduledDestroys();
				FinishDestroyed();
				ProcessPendingLoad();
			}
			finally
			{
				m_inFrame = false;
			}
			if (m_quitRequested && !m_quitSent)
			{
				ApplicationQuit();
			}
		}

		public static void Frames(int InCount)
		{
			for (int i = 0; i < InCount; ++i)
			{
				Frame();
			}
		}

		/// <summary>
		/// Runs as many frames as make up the given game-time seconds at timeScale 1.
		/// </summary>
		public static void Seconds(float InSeconds)
		{
			Frames((int)Math.Ceiling(InSeconds / FrameTime - 1e-4));
		}

		/// <summary>
		/// OnApplicationPause(bool) to every script; PlayerPrefs are written when the app goes to the background.
		/// </summary>
		public static void ApplicationPause(bool InPaused)
		{
			BroadcastToScripts("OnApplicationPause", InPaused, true);
			if (InPaused)
			{
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Once, as Unity quits: OnApplicationQuit to every script, then every object is destroyed
		/// (OnDisable, OnDestroy) and PlayerPrefs are written; then QuitRequested.
		/// </summary>
		public static void ApplicationQuit()
		{
			if (!m_quitSent)
			{
				m_quitSent = true;
				BroadcastToScripts("OnApplicationQuit", null, false);
				DestroyRoots(false);
				PlayerPrefs.Save();
			}
			m_quitRequested = true;
		}

		/// <summary>
		/// Application.Quit: quits at the end of the current frame, or now between frames.
		/// </summary>
		internal static void RequestQuit()
		{
			m_quitRequested = true;
			if (!m_inFrame)
			{
				ApplicationQuit();
			}
		}
		#endregion

		#region Frame passes
		private static bool IsRunning(MonoBehaviour InBehaviour)
		{
			return !InBehaviour.m_destroyed && InBehaviour.m_awoken && InBehaviour.m_enabled && InBehaviour.m_gameObject.activeInHierarchy;
		}

		private static void StartPass()
		{
			MonoBehaviour[] snapshot = m_behaviours.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				MonoBehaviour b = snapshot[i];
				if (!b.m_started && IsRunning(b))
				{
					b.m_started = true;
					Messages.Send(b, "Start", null, false);
				}
			}
		}

		private static void UpdatePass(string InMessage)
		{
			MonoBehaviour[] snapshot = m_behaviours.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				MonoBehaviour b = snapshot[i];
				if (b.m_started && IsRunning(b))
				{
					Messages.Send(b, InMessage, null, false);
				}
			}
		}

		private static void TickPass()
		{
			Component[] snapshot = m_ticking.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				Component c = snapshot[i];
				if (!c.m_destroyed && c.IsEnabledFlag && c.m_gameObject.activeInHierarchy)
				{
					try
					{
						c.EngineTick(Time.deltaTime);
					}
					catch (Exception e)
					{
						ReportException(e);
					}
				}
			}
		}

		private static void BroadcastToScripts(string InMessage, object InValue, bool InHasValue)
		{
			MonoBehaviour[] snapshot = m_behaviours.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				MonoBehaviour b = snapshot[i];
				if (!b.m_destroyed && b.m_awoken && b.m_gameObject.activeInHierarchy)
				{
					Messages.Send(b, InMessage, InValue, InHasValue);
				}
			}
		}
		#endregion

		#region Registry
		internal static void RegisterGameObject(GameObject InObject)
		{
			m_gameObjects.Add(InObject);
		}

		internal static void RegisterComponent(Component InComponent)
		{
			if (InComponent is MonoBehaviour)
			{
				m_behaviours.Add((MonoBehaviour)InComponent);
			}
			else if (InComponent.NeedsTick)
			{
				m_ticking.Add(InComponent);
			}
			if (InComponent is Camera)
			{
				m_cameras.Add((Camera)InComponent);
			}
		}

		/// <summary>
		/// Every GameObject in the scene (live or destroyed this frame, active or not), in creation order.
		/// </summary>
		internal static List<GameObject> SceneObjects()
		{
			return m_gameObjects;
		}

		internal static List<Camera> Cameras()
		{
			return m_cameras;
		}

		/// <summary>
		/// Live objects of the type on active GameObjects, in creation order.
		/// </summary>
		internal static List<Object> FindObjects(Type InType, bool InFirstOnly)
		{
			List<Object> found = new List<Object>();
			bool wantObjects = typeof(GameObject).IsAssignableFrom(InType);
			GameObject[] snapshot = m_gameObjects.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				GameObject go = snapshot[i];
				if (go.m_destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (wantObjects)
				{
					found.Add(go);
				}
				else
				{
					for (int c = 0; c < go.m_components.Count; ++c)
					{
						Component component = go.m_components[c];
						if (!component.m_destroyed && InType.IsInstanceOfType(component))
						{
							found.Add(component);
						}
					}
				}
				if (InFirstOnly && found.Count > 0)
				{
					break;
				}
			}
			return found;
		}
		#endregion

		#region Components and activation
		/// <summary>
		/// Adds a component: Unity's serializer defaults for scripts, then Awake and OnEnable if the object is
		/// active.
		/// </summary>
		internal static Component AddComponent(GameObject InObject, Type InType)
		{
			if (InType == null || !typeof(Component).IsAssignableFrom(InType) || InType.IsAbstract || InType == typeof(Transform))
			{
				Debug.LogError("AddComponent asking for invalid type " + InType);
				return null;
			}
			Component component = CreateComponent(InObject, InType);
			if (component is MonoBehaviour)
			{
				Cloning.ApplyDefaults(component);
			}
			InObject.m_components.Add(component);
			if (!InObject.m_isAsset && m_gameObjects.Contains(InObject))
			{
				RegisterComponent(component);
			}
			SyncComponent(component);
			return component;
		}

		/// <summary>
		/// A new component of the type bound to the object, not yet listed or woken.
		/// </summary>
		internal static Component CreateComponent(GameObject InObject, Type InType)
		{
			Component component = (Component)Activator.CreateInstance(InType, true);
			component.m_gameObject = InObject;
			return component;
		}

		/// <summary>
		/// Applies an activation change (SetActive, re-parenting) and sends the messages it causes.
		/// </summary>
		internal static void ChangeActivation(Transform InRoot, Action InChange)
		{
			InChange();
			SyncTree(InRoot);
		}

		internal static void SyncTree(Transform InRoot)
		{
			SyncObject(InRoot.m_gameObject);
			Transform[] children = InRoot.m_children.ToArray();
			for (int i = 0; i < children.Length; ++i)
			{
				SyncTree(children[i]);
			}
		}

		private static void SyncObject(GameObject InObject)
		{
			if (InObject.m_destroyed)
			{
				return;
			}
			Component[] components = InObject.m_components.ToArray();
			for (int i = 0; i < components.Length; ++i)
			{
				SyncComponent(components[i]);
			}
			if (!InObject.activeInHierarchy)
			{
				Coroutines.StopAllOn(InObject);
			}
		}

		/// <summary>
		/// Brings a component's messages in line with its state: Awake the first time its object is active
		/// (not while a scene is being built), OnEnable / OnDisable as it starts or stops being active and
		/// enabled.
		/// </summary>
		internal static void SyncComponent(Component InComponent)
		{
			GameObject go = InComponent.m_gameObject;
			if (InComponent.m_destroyed || (object)go == null)
			{
				return;
			}
			if (!InComponent.m_awoken)
			{
				if (!go.activeInHierarchy || m_loadingScene)
				{
					return;
				}
				InComponent.m_awoken = true;
				SafeCall(InComponent.EngineAwake);
			}
			bool shouldEnable = !InComponent.m_destroyed && go.activeInHierarchy && InComponent.IsEnabledFlag;
			if (shouldEnable && !InComponent.m_enableSent)
			{
				InComponent.m_enableSent = true;
				SafeCall(InComponent.EngineEnable);
			}
			else if (!shouldEnable && InComponent.m_enableSent)
			{
				InComponent.m_enableSent = false;
				SafeCall(InComponent.EngineDisable);
			}
		}

		internal static void SafeCall(Action InAction)
		{
			try
			{
				InAction();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
		}

		/// <summary>
		/// Logs an exception a script threw, like Unity's console, and counts it.
		/// </summary>
		internal static void ReportException(Exception InException)
		{
			++m_exceptionCount;
			m_lastException = InException;
			Debug.LogException(InException);
		}
		#endregion

		#region Destroy
		/// <summary>
		/// Marks the object (a GameObject with its whole tree) destroyed now; messages and removal follow at
		/// the end of the frame.
		/// </summary>
		internal static void MarkDestroyed(Object InObject)
		{
			if (InObject.m_destroyed)
			{
				return;
			}
			GameObject go = InObject as GameObject;
			if ((object)go != null)
			{
				MarkTree(go.m_transform);
				m_destroyQueue.Add(go);
				return;
			}
			if (InObject is Transform)
			{
				Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
				return;
			}
			InObject.m_destroyed = true;
			if (InObject is Component && (object)((Component)InObject).m_gameObject != null)
			{
				m_destroyQueue.Add(InObject);
			}
		}

		private static void MarkTree(Transform InTransform)
		{
			GameObject go = InTransform.m_gameObject;
			go.m_destroyed = true;
			for (int i = 0; i < go.m_components.Count; ++i)
			{
				go.m_components[i].m_destroyed = true;
			}
			for (int i = 0; i < InTransform.m_children.Count; ++i)
			{
				MarkTree(InTransform.m_children[i]);
			}
		}

		internal static void ScheduleDestroy(Object InObject, float InDelay)
		{
			ScheduledDestroy s = new ScheduledDestroy();
			s.m_object = InObject;
			s.m_time = Time.m_time + InDelay;
			m_scheduledDestroys.Add(s);
		}

		private static void RunScheduledDestroys()
		{
			if (m_scheduledDestroys.Count == 0)
			{
				return;
			}
			ScheduledDestroy[] snapshot = m_scheduledDestroys.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				if (Time.m_time + 1e-5 >= snapshot[i].m_time)
				{
					m_scheduledDestroys.Remove(snapshot[i]);
					MarkDestroyed(snapshot[i].m_object);
				}
			}
		}

		/// <summary>
		/// Sends OnDisable and OnDestroy to what was destroyed, detaches it and drops it from the scene.
		/// </summary>
		internal static void FinishDestroyed()
		{
			if (m_destroyQueue.Count == 0)
			{
				return;
			}
			while (m_destroyQueue.Count > 0)
			{
				Object[] batch = m_destroyQueue.ToArray();
				m_destroyQueue.Clear();
				for (int i = 0; i < batch.Length; ++i)
				{
					GameObject go = batch[i] as GameObject;
					if ((object)go != null)
					{
						List<Component> components = new List<Component>();
						CollectTreeComponents(go.m_transform, components);
						FinishComponents(components);
						go.m_transform.DetachRaw();
					}
					else
					{
						Component component = (Component)batch[i];
						FinishComponents(new List<Component> { component });
						component.m_gameObject.m_components.Remove(component);
					}
				}
			}
			m_gameObjects.RemoveAll(g => g.m_destroyed);
			m_behaviours.RemoveAll(b => b.m_destroyed);
			m_ticking.RemoveAll(c => c.m_destroyed);
			m_cameras.RemoveAll(c => c.m_destroyed);
		}

		private static void CollectTreeComponents(Transform InTransform, List<Component> InComponents)
		{
			InComponents.AddRange(InTransform.m_gameObject.m_components);
			for (int i = 0; i < InTransform.m_children.Count; ++i)
			{
				CollectTreeComponents(InTransform.m_children[i], InComponents);
			}
		}

		private static void FinishComponents(List<Component> InComponents)
		{
			for (int i = 0; i < InComponents.Count; ++i)
			{
				Component c = InComponents[i];
				if (c.m_enableSent)
				{
					c.m_enableSent = false;
					SafeCall(c.EngineDisable);
				}
			}
			for (int i = 0; i < InComponents.Count; ++i)
			{
				Component c = InComponents[i];
				if (c.m_awoken)
				{
					c.m_awoken = false;
					SafeCall(c.EngineDestroy);
				}
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b != null)
				{
					Coroutines.Stop(b, x => true);
				}
			}
		}

		/// <summary>
		/// Destroys every root object with its tree now, with messages (InKeepDontDestroyOnLoad: not
		/// the roots kept with DontDestroyOnLoad).
		/// </summary>
		private static void DestroyRoots(bool InKeepDontDestroyOnLoad)
		{
			GameObject[] snapshot = m_gameObjects.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				GameObject go = snapshot[i];
				if (!go.m_destroyed && (object)go.m_transform.m_parent == null && !(InKeepDontDestroyOnLoad && go.m_dontDestroyOnLoad))
				{
					MarkDestroyed(go);
				}
			}
			FinishDestroyed();
		}
		#endregion

		#region Scene loading
		/// <summary>
		/// Asks for a scene load at the end of the current frame (the last request wins).
		/// </summary>
		internal static void RequestLoad(string InLevelName, AsyncOperation InOperation)
		{
			if (m_pendingLevelOperation != null && (object)m_pendingLevelOperation != InOperation)
			{
				m_pendingLevelOperation.m_isDone = true;
			}
			m_pendingLevel = InLevelName;
			m_pendingLevelOperation = InOperation;
		}

		private static void ProcessPendingLoad()
		{
			if (m_pendingLevel == null)
			{
				return;
			}
			if (m_pendingLevelOperation != null && !m_pendingLevelOperation.allowSceneActivation)
			{
				return;
			}
			string level = m_pendingLevel;
			AsyncOperation operation = m_pendingLevelOperation;
			m_pendingLevel = null;
			m_pendingLevelOperation = null;
			LoadScene(level);
			if (operation != null)
			{
				operation.m_isDone = true;
			}
		}

		/// <summary>
		/// Destroys every root not kept with DontDestroyOnLoad (with messages), names the level and lets the
		/// host's builder make the new scene; its objects then get Awake and OnEnable.
		/// </summary>
		private static void LoadScene(string InLevelName)
		{
			DestroyRoots(true);
			Application.SetLoadedLevel(InLevelName);
			m_loadingScene = true;
			try
			{
				if (SceneBuilder != null)
				{
					SceneBuilder(InLevelName);
				}
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			finally
			{
				m_loadingScene = false;
			}
			GameObject[] snapshot = m_gameObjects.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				if ((object)snapshot[i].m_transform.m_parent == null)
				{
					SyncTree(snapshot[i].m_transform);
				}
			}
		}
		#endregion
	}
}
