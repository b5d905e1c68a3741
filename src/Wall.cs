/*
 * A wall actor that follows the level's move value: its y is its starting y plus how far that
 * value has moved since the wall was spawned. Each Heartbeat hands the wall to
 * LevelManager.ResetWall once it is far enough below zero. Despawn passes its transform to
 * SharedData.Despawn under "Walls".
 */
using UnityEngine;

public class Wall : Actor
{
	public Transform AttachmentOffset = null;
	
	public int Index { get { return m_index; } set { m_index = value; } }
	private int m_index;
	
	private float m_coordY = 0f;
	private float m_MoveLevelDiffY = 0f;
	
	public Vector3 Position { get { return m_position; } }
	private Vector3 m_position;
	private bool m_positionInitialized;
	
	public bool m_visible;
	public string m_visibleRenderer;
	public override void Awake()
	{
		base.Awake ();
		
		AttachmentOffset = m_spawnedModel.transform.FindChildByName("offset", false);
	}
	
	public bool OnScreen()
	{
		var isVisible = false;
		for(int i = 0; i < m_renderers.Length; i++)
		{
			if(m_renderers[i] != null && m_renderers[i].isVisible)
			{
				isVisible = true;
				m_visibleRenderer = m_renderers[i].gameObject.name;
				break;
			}
		}
		m_visible = isVisible;
		return isVisible;
	}
	
	public override void Heartbeat ()
	{
		base.Heartbeat ();
		
		// Resets when below 0 and no renderer is visible, at -50 or lower in any case, or below
		// -25 for walls whose name contains "intro"; for example, an intro wall at -30 resets even
		// while visible.
		if( ( m_position.y < 0 && !OnScreen()) || (m_position.y <= -50 || ( m_position.y < -25 && gameObject.name.Contains("intro")) ))
		{
			Core.GameManager.ObjectManager.LevelManager.ResetWall(this);
		}
	}
	
	private void InitPosition (Vector3 InPosition, float InMoveLevelY)
	{
		m_MoveLevelDiffY = (float)Core.GameManager.ObjectManager.LevelManager.MoveLevelY;
		m_coordY = InPosition.y;
	}
	
	/// <summary>
	/// The first call after spawning only records the baseline and does not move the wall. Later
	/// calls give y = start y + (move level - baseline).
	/// </summary>
	public void SetPosition (Vector3 InPosition, float InMoveLevelY)
	{
		if (!m_positionInitialized)
		{
			InitPosition (InPosition, InMoveLevelY);
			m_positionInitialized = true;
			return;
		}
			
		m_position.x = InPosition.x;
		// Example: start y 10, baseline 100 and move level 95 give y = 10 + (95 - 100) = 5.
		m_position.y = m_coordY + (InMoveLevelY-m_MoveLevelDiffY);
		m_position.z = gameObject.transform.localPosition.z;
		
		gameObject.transform.localPosition = m_position;
	}
	
	public override void OnSpawned ()
	{
		base.OnSpawned ();
		
		m_positionInitialized = false;
		// Clearing the flag makes the next SetPosition record a fresh baseline instead of moving
		// the wall.
		m_position = SharedData.Zero;
	}
	
	public override void Despawn ()
	{
		base.Despawn ();
		
		SharedData.Despawn(gameObject.transform, "Walls");
	}
	
	public override void OnDespawned ()
	{
		base.OnDespawned ();
		
	}

}
