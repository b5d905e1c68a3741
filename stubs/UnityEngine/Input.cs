// Stand-in for UnityEngine (Unity 4 era): Input (tilt, keys, one touch, the mouse mirroring it) and Touch, fed by
// the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// One finger on the screen during a frame.
	/// </summary>
	public struct Touch
	{
		internal Vector2 m_position;
		internal TouchPhase m_phase;
	}

	/// <summary>
	/// The device's input as the scripts read it. The host sets it between frames (SetAcceleration, PressKey,
	/// SetTouch, ClearTouches); the next Frame sees it (and it stays readable until the frame after). A
	/// touch that began or moved is Stationary in the frames after; an ended one is gone after its frame. Mouse button 0 and mousePosition follow the touch.
	/// </summary>
	public static class Input
	{
		#region Fields
		private static Vector3 m_acceleration;
		private static readonly List<KeyCode> m_pendingKeys = new List<KeyCode>();
		private static readonly List<KeyCode> m_keysDown = new List<KeyCode>();
		private static bool m_hasTouch;
		private static Touch m_touch;
		private static bool m_touchChanged;
		private static Vector3 m_mousePosition;
		#endregion

		#region Host setters
		/// <summary>
		/// Tilt of the device (x: left/right), kept until changed.
		/// </summary>
		public static void SetAcceleration(Vector3 InAcceleration)
		{
			m_acceleration = InAcceleration;
		}

		/// <summary>
		/// A key press: GetKeyDown is true during the next frame.
		/// </summary>
		public static void PressKey(KeyCode InKey)
		{
			m_pendingKeys.Add(InKey);
		}

		/// <summary>
		/// The finger's state for the next frame: Began puts it down, Moved moves it, Stationary holds it,
		/// Ended / Canceled lifts it.
		/// </summary>
		public static void SetTouch(TouchPhase InPhase, Vector2 InPosition)
		{
			m_touch.m_phase = InPhase;
			m_touch.m_position = InPosition;
			m_hasTouch = true;
			m_touchChanged = true;
		}

		/// <summary>
		/// Lifts every finger at once without an Ended frame.
		/// </summary>
		public static void ClearTouches()
		{
			m_hasTouch = false;
			m_touchChanged = false;
		}
		#endregion

		#region Read by the scripts
		public static Vector3 acceleration
		{
			get { return m_acceleration; }
		}

		public static bool multiTouchEnabled { get; set; }

		public static bool GetKeyDown(KeyCode InKey)
		{
			return m_keysDown.Contains(InKey);
		}

		public static Vector3 mousePosition
		{
			get { return m_mousePosition; }
		}

		public static bool GetMouseButton(int InButton)
		{
			return InButton == 0 && m_hasTouch && m_touch.m_phase != TouchPhase.Ended && m_touch.m_phase != TouchPhase.Canceled;
		}

		public static bool GetMouseButtonUp(int InButton)
		{
			return InButton == 0 && m_hasTouch && (m_touch.m_phase == TouchPhase.Ended || m_touch.m_phase == TouchPhase.Canceled);
		}
		#endregion

		#region Engine
		internal static void Reset()
		{
			m_acceleration = new Vector3(0f, 0f, -1f);
			m_pendingKeys.Clear();
			m_keysDown.Clear();
			m_hasTouch = false;
			m_touchChanged = false;
			m_mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}

		/// <summary>
		/// Makes the host's input since the last frame visible to this frame. A touch the host left alone
		/// moves on: Began / Moved become Stationary, Ended / Canceled is lifted.
		/// </summary>
		internal static void BeginFrame()
		{
			m_keysDown.Clear();
			m_keysDown.AddRange(m_pendingKeys);
			m_pendingKeys.Clear();
			if (!m_hasTouch)
			{
				return;
			}
			if (m_touchChanged)
			{
				m_touchChanged = false;
			}
			else if (m_touch.m_phase == TouchPhase.Ended || m_touch.m_phase == TouchPhase.Canceled)
			{
				m_hasTouch = false;
				return;
			}
			else
			{
				m_touch.m_phase = TouchPhase.Stationary;
			}
			m_mousePosition = new Vector3(m_touch.m_position.x, m_touch.m_position.y, 0f);
		}
		#endregion
	}
}
