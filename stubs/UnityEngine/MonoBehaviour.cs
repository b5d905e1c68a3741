// Stand-in for UnityEngine (Unity 4 era): MonoBehaviour, the base of every script, with coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Base of the game's scripts. The engine finds its messages (Awake, OnEnable, Start, Update,
	/// LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit) by name, public or private.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		#region Properties
		public bool useGUILayout { get; set; }
		#endregion

		#region Coroutines
		/// <summary>
		/// Runs the routine up to its first yield now, then each frame after Update as its yields allow.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator InRoutine)
		{
			return Coroutines.Start(this, InRoutine, null);
		}

		/// <summary>
		/// Starts the named IEnumerator method (public or private) of this script as a coroutine.
		/// </summary>
		public Coroutine StartCoroutine(string InMethodName, object InValue)
		{
			IEnumerator routine = Messages.Call(this, InMethodName, InValue, InValue != null) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + InMethodName + "' couldn't be started!");
				return null;
			}
			return Coroutines.Start(this, routine, InMethodName);
		}

		public Coroutine StartCoroutine(string InMethodName)
		{
			return StartCoroutine(InMethodName, null);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator InRoutine)
		{
			return StartCoroutine(InRoutine);
		}

		public void StopCoroutine(string InMethodName)
		{
			Coroutines.Stop(this, c => c.m_methodName == InMethodName);
		}

		public void StopCoroutine(IEnumerator InRoutine)
		{
			Coroutines.Stop(this, c => c.m_routine == InRoutine);
		}

		public void StopCoroutine(Coroutine InCoroutine)
		{
			Coroutines.Stop(this, c => c == InCoroutine);
		}

		public void StopAllCoroutines()
		{
			Coroutines.Stop(this, c => true);
		}
		#endregion

		#region Invoke
		/// <summary>
		/// Calls the named method after InTime seconds of game time.
		/// </summary>
		public void Invoke(string InMethodName, float InTime)
		{
			EngineLoop.AddInvoke(this, InMethodName, InTime, -1f);
		}

		public void InvokeRepeating(string InMethodName, float InTime, float InRepeatRate)
		{
			EngineLoop.AddInvoke(this, InMethodName, InTime, InRepeatRate);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string InMethodName)
		{
			EngineLoop.CancelInvoke(this, InMethodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string InMethodName)
		{
			return EngineLoop.IsInvoking(this, InMethodName);
		}
		#endregion

		#region Logging
		public static void print(object InMessage)
		{
			Debug.Log(InMessage);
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
