/*
 * Actor with an axis-aligned collision rectangle in the x-y plane that follows the object's
 * position plus m_offset. Initialize sizes it from m_width and m_height, and SetWidth and
 * SetHeight change the rectangle and those fields together. Each Heartbeat re-centres the
 * rectangle and recomputes the four corner points that are drawn as gizmos.
 */
using UnityEngine;

public class CollidingActor : Actor
{
	public bool m_jumpable;
	
	private Rect m_collisionRect;
	public Rect CollisionRect
	{
		get { return m_collisionRect; }
	}

	# region Render Positions
	private Vector3 m_center;
	private Vector3 m_tl;
	private Vector3 m_tr;
	private Vector3 m_bl;
	private Vector3 m_br;
	# endregion

	public Vector3 m_offset = new Vector3(0f, 0f, 0f);
	
	public float m_width = 0f;
	public float m_height = 0f;
	
	public bool m_isPlayer = false;

	public override void Initialize()
	{
		base.Initialize();

		m_collisionRect.width = m_width;
		m_collisionRect.height = m_height;
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		UpdateCollisionRect();
	}

	public void SetWidth(float InWidth)
	{
		m_collisionRect.width = InWidth;
		m_width = InWidth;
	}

	public void SetHeight(float InHeight)
	{
		m_collisionRect.height = InHeight;
		m_height = InHeight;
	}

	private void UpdateCollisionRect()
	{
		Vector3 pos = this.gameObject.transform.position;
		// z is dropped, so only x and y position count.
		pos.z = 0f;

		if (m_center != pos)
		{
			m_center = pos;

			Vector3 offset = m_offset;

			if (m_isPlayer)
			{
				// The player's offset is mirrored by facing.
				offset.x = m_offset.x * Core.GameManager.ObjectManager.Player.Facing;
			}

			m_center = SharedData.VectorAdd(m_center, offset);

			m_collisionRect.center = m_center;
			// For example, width 2 and height 1 centred at (5, 3) give corners at x 4 and 6, and y
			// 2.5 and 3.5.
			float halfWidth = m_collisionRect.width * 0.5f;
			float halfHeight = m_collisionRect.height * 0.5f;

			// TOP-LEFT
			m_tl = m_center;
			m_tl.x -= halfWidth;
			m_tl.y -= halfHeight;

			// TOP-RIGHT
			m_tr = m_center;
			m_tr.x += halfWidth;
			m_tr.y -= halfHeight;

			// BOTTOM-LEFT
			m_bl = m_center;
			m_bl.x -= halfWidth;
			m_bl.y += halfHeight;

			// BOTTOM-RIGHT
			m_br = m_center;
			m_br.x += halfWidth;
			m_br.y += halfHeight;
		}
	}

	/// <summary>
	/// Draws the last computed corners in yellow in the editor.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;

		Gizmos.DrawLine(m_tl, m_tr);
		Gizmos.DrawLine(m_tl, m_bl);
		Gizmos.DrawLine(m_tr, m_br);
		Gizmos.DrawLine(m_bl, m_br);
	}
}
