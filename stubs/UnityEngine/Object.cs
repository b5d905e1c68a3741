// Stand-in for UnityEngine (Unity 4 era): Object, the base of every engine object, and SendMessageOptions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Whether SendMessage complains when no component on the object has the named method.
	/// </summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	/// <summary>
	/// Base of every engine object. A destroyed object compares equal to null (and is false as a bool)
	/// from the moment Destroy is called; the engine finishes it at the end of the frame.
	/// </summary>
	public class Object
	{
		#region Fields
		private static int m_nextInstanceId = 0;

		internal int m_instanceId;
		internal bool m_destroyed;
		private string m_name = "";
		#endregion

		#region Construction
		public Object()
		{
			m_instanceId = ++m_nextInstanceId;
		}
		#endregion

		#region Name and identity
		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName()
		{
			return m_name;
		}

		internal virtual void SetObjectName(string InName)
		{
			m_name = InName ?? "";
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		public override bool Equals(object InOther)
		{
			Object other = InOther as Object;
			if (other == null && InOther != null && !(InOther is Object))
			{
				return false;
			}
			return CompareObjects(this, other);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
		#endregion

		#region Null semantics
		/// <summary>
		/// Unity's rule: a real null and a destroyed object are equal; two live objects are equal only when
		/// they are the same object.
		/// </summary>
		private static bool CompareObjects(Object InLeft, Object InRight)
		{
			bool leftNull = (object)InLeft == null;
			bool rightNull = (object)InRight == null;
			if (leftNull && rightNull)
			{
				return true;
			}
			if (rightNull)
			{
				return InLeft.m_destroyed;
			}
			if (leftNull)
			{
				return InRight.m_destroyed;
			}
			return InLeft.m_instanceId == InRight.m_instanceId;
		}

		public static bool operator ==(Object InLeft, Object InRight)
		{
			return CompareObjects(InLeft, InRight);
		}

		public static bool operator !=(Object InLeft, Object InRight)
		{
			return !CompareObjects(InLeft, InRight);
		}

		public static implicit operator bool(Object InObject)
		{
			return (object)InObject != null && !InObject.m_destroyed;
		}
		#endregion

		#region Destroy
		/// <summary>
		/// Destroys the object: it compares equal to null at once, gets OnDisable/OnDestroy and leaves the
		/// scene at the end of the frame (after InDelay seconds when one is given).
		/// </summary>
		public static void Destroy(Object InObject, float InDelay)
		{
			if ((object)InObject == null)
			{
				return;
			}
			if (InDelay > 0f)
			{
				EngineLoop.ScheduleDestroy(InObject, InDelay);
				return;
			}
			EngineLoop.MarkDestroyed(InObject);
		}

		public static void Destroy(Object InObject)
		{
			Destroy(InObject, 0f);
		}

		/// <summary>
		/// Keeps the object's whole root GameObject through scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object InObject)
		{
			GameObject go = InObject as GameObject;
			if ((object)go == null && InObject is Component)
			{
				go = ((Component)InObject).gameObject;
			}
			if ((object)go != null)
			{
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
		}
		#endregion

		#region Instantiate
		/// <summary>
		/// Clones a GameObject (or a component's GameObject, returning the clone's matching component) with
		/// its children, or copies an asset.
		/// </summary>
		public static Object Instantiate(Object InOriginal)
		{
			return Cloning.Instantiate(InOriginal, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object InOriginal, Vector3 InPosition, Quaternion InRotation)
		{
			return Cloning.Instantiate(InOriginal, true, InPosition, InRotation);
		}

		/// <summary>
		/// Copy of a non-GameObject asset; engine assets with inner tables override it.
		/// </summary>
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_instanceId = ++m_nextInstanceId;
			copy.m_destroyed = false;
			return copy;
		}
		#endregion

		#region Find
		/// <summary>
		/// Every live, active object of the type in the scene, in an array of that element type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type InType)
		{
			List<Object> found = EngineLoop.FindObjects(InType, false);
			Array result = Array.CreateInstance(InType, found.Count);
			for (int i = 0; i < found.Count; ++i)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public static Object FindObjectOfType(Type InType)
		{
			List<Object> found = EngineLoop.FindObjects(InType, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}
		#endregion
	}
}
