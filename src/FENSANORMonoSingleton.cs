using UnityEngine;

/// <summary>
/// Base of the game's service objects (MobileConnect, AnalyticsControl, MetricsControl): one live
/// component of type T, reached through the static <c>instance</c>. If none is in the scene, the
/// first read of <c>instance</c> makes a GameObject named after T, adds the component and keeps it
/// across scene loads. If that object is destroyed, the next read makes a new one.
/// </summary>
public class FENSANORMonoSingleton<T> : MonoBehaviour where T : FENSANORMonoSingleton<T>
{
	#region Variables
	private static T m_instance = null;
	#endregion

	#region Properties
	public static T instance
	{
		get
		{
			// A destroyed component compares equal to null, so a destroyed instance is replaced.
			if (m_instance == null)
			{
				Object[] found = FindObjectsOfType(typeof(T));
				m_instance = found.Length > 0 ? (T)found[0] : null;
				if (m_instance == null)
				{
					GameObject singletonObject = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(singletonObject);
					m_instance = singletonObject.AddComponent<T>();
				}
			}
			return m_instance;
		}
	}
	#endregion

	#region Functions
	/// <summary>
	/// One-time set-up, called by Core at boot; the subclasses do their work here.
	/// </summary>
	public virtual void Init()
	{
	}
	#endregion
}
