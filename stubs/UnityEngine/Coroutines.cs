// Stand-in for UnityEngine (Unity 4 era): coroutines and the things a coroutine can yield (YieldInstruction,
// Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base of the objects a coroutine yields to wait.
	/// </summary>
	public class YieldInstruction
	{
	}

	/// <summary>
	/// Resumes the coroutine once this many seconds of game time have passed.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float InSeconds)
		{
			m_seconds = InSeconds;
		}
	}

	/// <summary>
	/// Resumes the coroutine at the end of the frame, after LateUpdate.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// An operation that finishes later (a scene load); a coroutine yielding it resumes after it is done.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;
		private bool m_allowSceneActivation = true;

		public bool isDone
		{
			get { return m_isDone; }
		}

		/// <summary>
		/// False holds a scene load back until it is set true again.
		/// </summary>
		public bool allowSceneActivation
		{
			get { return m_allowSceneActivation; }
			set { m_allowSceneActivation = value; }
		}
	}

	/// <summary>
	/// A running coroutine; yielding it waits until it has finished.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		#region Fields
		internal MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		/// <summary>What the coroutine last yielded (null: the next frame).</summary>
		internal object m_wait;
		internal int m_resumeFrame;
		internal double m_resumeTime;
		internal int m_endOfFrameSerial;
		#endregion

		internal Coroutine()
		{
		}
	}

	/// <summary>
	/// The engine's list of running coroutines, stepped once per frame after Update and again at the end
	/// of the frame for those waiting for it.
	/// </summary>
	internal static class Coroutines
	{
		#region Fields
		private static List<Coroutine> m_running = new List<Coroutine>();
		private static int m_frameEndSerial;
		#endregion

		#region Start and stop
		internal static Coroutine Start(MonoBehaviour InOwner, IEnumerator InRoutine, string InMethodName)
		{
			if (InRoutine == null)
			{
				return null;
			}
			if ((object)InOwner.m_gameObject == null || !InOwner.m_gameObject.activeInHierarchy || InOwner.m_destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + InOwner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_owner = InOwner;
			c.m_stack.Push(InRoutine);
			m_running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour InOwner, Predicate<Coroutine> InMatch)
		{
			for (int i = 0; i < m_running.Count; ++i)
			{
				Coroutine c = m_running[i];
				if (c.m_owner == (object)InOwner && !c.m_done && InMatch(c))
				{
					c.m_done = true;
				}
			}
		}

		/// <summary>
		/// Ends every coroutine of the scripts on a GameObject (it went inactive or was destroyed).
		/// </summary>
		internal static void StopAllOn(GameObject InObject)
		{
			for (int i = 0; i < m_running.Count; ++i)
			{
				Coroutine c = m_running[i];
				if ((object)c.m_owner.m_gameObject == InObject)
				{
					c.m_done = true;
				}
			}
		}

		internal static void Clear()
		{
			m_running = new List<Coroutine>();
			m_frameEndSerial = 0;
		}
		#endregion

		#region Stepping
		/// <summary>
		/// Resumes the coroutines whose waits are over (InEndOfFrame: those waiting for the end of frame).
		/// </summary>
		internal static void Run(bool InEndOfFrame)
		{
			if (InEndOfFrame)
			{
				++m_frameEndSerial;
			}
			Coroutine[] snapshot = m_running.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				Coroutine c = snapshot[i];
				if (c.m_done)
				{
					continue;
				}
				if (c.m_owner.m_destroyed || !c.m_owner.m_gameObject.activeInHierarchy)
				{
					c.m_done = true;
					continue;
				}
				if (IsReady(c, InEndOfFrame))
				{
					Step(c);
				}
			}
			m_running.RemoveAll(c => c.m_done);
		}

		private static bool IsReady(Coroutine InCoroutine, bool InEndOfFrame)
		{
			object wait = InCoroutine.m_wait;
			if (wait is WaitForEndOfFrame)
			{
				return InEndOfFrame && InCoroutine.m_endOfFrameSerial < m_frameEndSerial;
			}
			if (InEndOfFrame)
			{
				return false;
			}
			if (Time.frameCount < InCoroutine.m_resumeFrame)
			{
				return false;
			}
			if (wait is WaitForSeconds)
			{
				return Time.m_time + 1e-5 >= InCoroutine.m_resumeTime;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).m_done;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			return true;
		}

		/// <summary>
		/// Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once, and a finished
		/// nested routine hands back to its parent in the same step.
		/// </summary>
		private static void Step(Coroutine InCoroutine)
		{
			while (!InCoroutine.m_done)
			{
				IEnumerator top = InCoroutine.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineLoop.ReportException(e);
					InCoroutine.m_done = true;
					return;
				}
				if (InCoroutine.m_done)
				{
					return;
				}
				if (!moved)
				{
					InCoroutine.m_stack.Pop();
					if (InCoroutine.m_stack.Count == 0)
					{
						InCoroutine.m_done = true;
						ResumeWaiters(InCoroutine);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					InCoroutine.m_stack.Push((IEnumerator)current);
					continue;
				}
				InCoroutine.m_wait = current;
				InCoroutine.m_resumeFrame = Time.frameCount + 1;
				InCoroutine.m_endOfFrameSerial = m_frameEndSerial;
				if (current is WaitForSeconds)
				{
					InCoroutine.m_resumeTime = Time.m_time + ((WaitForSeconds)current).m_seconds;
				}
				return;
			}
		}

		/// <summary>
		/// A coroutine that yielded the finished one goes on at once, like Unity's.
		/// </summary>
		private static void ResumeWaiters(Coroutine InFinished)
		{
			Coroutine[] snapshot = m_running.ToArray();
			for (int i = 0; i < snapshot.Length; ++i)
			{
				Coroutine c = snapshot[i];
				if (!c.m_done && c.m_wait == (object)InFinished && !c.m_owner.m_destroyed && c.m_owner.m_gameObject.activeInHierarchy)
				{
					c.m_wait = null;
					Step(c);
				}
			}
		}
		#endregion
	}
}
