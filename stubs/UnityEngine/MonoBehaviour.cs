using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Base of the game's scripts. The engine finds its messages (Awake, OnEnable, Start, Update,
	/// LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit) by name, public or private.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		#region Coroutines
		/// <summary>
		/// Runs the routine up to its first yield now, then each frame after Update as its yields allow.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator InRoutine)
		{
			return Coroutines.Start(this, InRoutine, null);
		}
		#endregion

		#region Engine hooks
		internal override void EngineAwake()
		{
			Messages.Send(this, "Awake", null, false);
		}

		internal override void EngineEnable()
		{
			Messages.Send(this, "OnEnable", null, false);
		}

		internal override void EngineDisable()
		{
			Messages.Send(this, "OnDisable", null, false);
		}

		internal override void EngineDestroy()
		{
			Messages.Send(this, "OnDestroy", null, false);
		}
		#endregion
	}
}
