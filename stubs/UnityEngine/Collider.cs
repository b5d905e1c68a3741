// Stand-in for UnityEngine (Unity 4 era): Collider and BoxCollider, kept as plain shapes (there is no physics step).
namespace UnityEngine
{
	/// <summary>
	/// A collision shape on an object; enabled and trigger flags are remembered.
	/// </summary>
	public class Collider : Component
	{
		/// <summary>
		/// World box of the shape; a plain collider is a unit box at the object.
		/// </summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, transform.lossyScale); }
		}
	}

	/// <summary>
	/// A box shape with a local centre and size.
	/// </summary>
	public class BoxCollider : Collider
	{
		private Vector3 m_center = Vector3.zero;
		private Vector3 m_size = Vector3.one;

		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(m_center), Vector3.Scale(transform.lossyScale, m_size)); }
		}
	}
}
