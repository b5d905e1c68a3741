/*
 * Keeps local position, rotation and scale with parent and child links, and works out world values
 * on each read by composing them up the parent chain.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Local position, rotation and scale under a parent; world values are composed through the parents.
	/// Enumerating a Transform gives its children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		#region Fields
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		private Vector3 m_localPosition = Vector3.zero;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = Vector3.one;
		#endregion

		#region Construction
		internal Transform()
		{
		}
		#endregion

		#region Local values
		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}
		#endregion

		#region World values
		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		/// <summary>
		/// World scale, taken as the product of the local scales up the tree.
		/// </summary>
		public Vector3 lossyScale
		{
			// Unity's lossyScale also takes rotation into account, so under a rotated parent with
			// unequal axis scales the two can give different values; multiplying the axes alone
			// here ignores any skew that such a rotation brings.
			get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}
		#endregion

		#region Hierarchy
		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale, like Unity.
		/// </summary>
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform InParent, bool InWorldPositionStays)
		{
			if ((object)InParent == m_parent)
			{
				return;
			}
			for (Transform t = InParent; (object)t != null; t = t.m_parent)
			{
				if ((object)t == this)
				{
					Debug.LogError("Cannot make a transform a child of itself or of its own children.");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			EngineLoop.ChangeActivation(this, () =>
			{
				if ((object)m_parent != null)
				{
					m_parent.m_children.Remove(this);
				}
				m_parent = InParent;
				if ((object)InParent != null)
				{
					InParent.m_children.Add(this);
					m_gameObject.m_isAsset = InParent.m_gameObject.m_isAsset;
				}
			});
			if (InWorldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = (object)m_parent == null ? Vector3.one : m_parent.lossyScale;
				m_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
		}

		/// <summary>
		/// Parent link set directly, for clones under construction (no activation messages).
		/// </summary>
		internal void AttachRaw(Transform InParent)
		{
			m_parent = InParent;
			InParent.m_children.Add(this);
		}

		internal void DetachRaw()
		{
			if ((object)m_parent != null)
			{
				m_parent.m_children.Remove(this);
				m_parent = null;
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_parent != null)
				{
					t = t.m_parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int InIndex)
		{
			return m_children[InIndex];
		}

		/// <summary>
		/// The descendant at a path of child names separated by '/'.
		/// </summary>
		public Transform Find(string InName)
		{
			if (InName == null)
			{
				return null;
			}
			string[] parts = InName.Split('/');
			Transform current = this;
			for (int p = 0; p < parts.Length && (object)current != null; ++p)
			{
				if (parts[p].Length == 0)
				{
					continue;
				}
				Transform next = null;
				if (parts[p] == "..")
				{
					next = current.m_parent;
				}
				else
				{
					for (int i = 0; i < current.m_children.Count; ++i)
					{
						if (current.m_children[i].m_gameObject.name == parts[p])
						{
							next = current.m_children[i];
							break;
						}
					}
				}
				current = next;
			}
			return current;
		}

		/// <summary>
		/// The children, as a snapshot so the loop survives re-parenting.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}
		#endregion

		#region Conversions
		public Vector3 TransformPoint(Vector3 InPoint)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, InPoint);
			return (object)m_parent == null ? p : m_parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 InPoint)
		{
			Vector3 p = (object)m_parent == null ? InPoint : m_parent.InverseTransformPoint(InPoint);
			Vector3 q = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Divide(q.x, m_localScale.x), Divide(q.y, m_localScale.y), Divide(q.z, m_localScale.z));
		}

		public Vector3 TransformDirection(Vector3 InDirection)
		{
			return rotation * InDirection;
		}

		private static float Divide(float InValue, float InBy)
		{
			return InBy == 0f ? 0f : InValue / InBy;
		}
		#endregion

		#region Movement
		public void Translate(Vector3 InTranslation, Space InRelativeTo)
		{
			if (InRelativeTo == Space.World)
			{
				position = position + InTranslation;
			}
			else
			{
				position = position + TransformDirection(InTranslation);
			}
		}

		public void Translate(Vector3 InTranslation)
		{
			Translate(InTranslation, Space.Self);
		}

		public void Rotate(Vector3 InEulerAngles, Space InRelativeTo)
		{
			Quaternion q = Quaternion.Euler(InEulerAngles);
			if (InRelativeTo == Space.Self)
			{
				m_localRotation = m_localRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(Vector3 InEulerAngles)
		{
			Rotate(InEulerAngles, Space.Self);
		}

		public void LookAt(Vector3 InWorldPosition, Vector3 InWorldUp)
		{
			Vector3 direction = InWorldPosition - position;
			if (direction.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(direction, InWorldUp);
			}
		}

		public void LookAt(Vector3 InWorldPosition)
		{
			LookAt(InWorldPosition, Vector3.up);
		}
		#endregion
	}
}
