// Stand-in for UnityEngine (Unity 4 era): Camera, a perspective or orthographic view that maps world, viewport and
// screen points through its transform (nothing is rendered).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A camera looking down its transform's forward axis. Viewport points run 0..1 across its rect with z
	/// the distance in front of it; screen points are viewport points in Screen pixels.
	/// </summary>
	public class Camera : Behaviour
	{
		#region Fields
		private float m_fieldOfView = 60f;
		private float m_nearClipPlane = 0.3f;
		private float m_farClipPlane = 1000f;
		private bool m_orthographic;
		private float m_orthographicSize = 5f;
		private float m_aspect = -1f;
		private Rect m_rect = new Rect(0f, 0f, 1f, 1f);
		#endregion

		#region Cameras
		/// <summary>
		/// The first enabled camera on an active object tagged "MainCamera", else the first enabled one.
		/// </summary>
		public static Camera main
		{
			get
			{
				List<Camera> cameras = EngineLoop.Cameras();
				Camera any = null;
				for (int i = 0; i < cameras.Count; ++i)
				{
					Camera c = cameras[i];
					if (c.m_destroyed || !c.m_enabled || !c.m_gameObject.activeInHierarchy)
					{
						continue;
					}
					if (c.m_gameObject.CompareTag("MainCamera"))
					{
						return c;
					}
					if ((object)any == null)
					{
						any = c;
					}
				}
				return any;
			}
		}
		#endregion

		#region Settings
		public float fieldOfView
		{
			get { return m_fieldOfView; }
			set { m_fieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return m_nearClipPlane; }
			set { m_nearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_farClipPlane; }
			set { m_farClipPlane = value; }
		}

		/// <summary>
		/// Width over height of the camera's part of the screen unless set.
		/// </summary>
		public float aspect
		{
			get
			{
				if (m_aspect > 0f)
				{
					return m_aspect;
				}
				float h = pixelHeight;
				return h > 0f ? pixelWidth / h : 1f;
			}
			set { m_aspect = value; }
		}

		public float pixelWidth
		{
			get { return m_rect.width * Screen.width; }
		}

		public float pixelHeight
		{
			get { return m_rect.height * Screen.height; }
		}
		#endregion

		#region Projection
		private float HalfHeightAt(float InDistance)
		{
			if (m_orthographic)
			{
				return m_orthographicSize;
			}
			return InDistance * (float)Math.Tan(m_fieldOfView * 0.5f * Math.PI / 180.0);
		}

		public Vector3 WorldToViewportPoint(Vector3 InPosition)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (InPosition - t.position);
			float halfHeight = HalfHeightAt(local.z);
			float halfWidth = halfHeight * aspect;
			if (halfHeight == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 InPosition)
		{
			float halfHeight = HalfHeightAt(InPosition.z);
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((InPosition.x - 0.5f) * 2f * halfWidth, (InPosition.y - 0.5f) * 2f * halfHeight, InPosition.z);
			Transform t = transform;
			return t.position + t.rotation * local;
		}
		#endregion
	}
}
