/*
 * Pooled platform actor that the player lands on. UsePlatform plays its jump audio and effects,
 * and despawns a breakable platform on its first landing only. Heartbeat despawns the platform
 * once no renderer is visible and it is below y 0. Despawning returns it to the "Platforms" pool,
 * clears child bonuses and monkeys, removes the Moveable component and hands the platform to the
 * level manager to reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class Platform : CollidingActor
{
	public enum ESize
	{
		SMALL,
		MEDIUM,
		LARGE,
		MAX,
	}

	public enum EPlatformType
	{
		UNBREAKABLE,
		BREAKABLE,
		MAX,
	}

	// Audio Variables
	public string 					m_audioJump;

	// FX Variables
	public FX		 				m_fxJump;
	public FX						m_fxDestruct;

	// Public Variables
	public Platform.ESize 			m_size;
	public Platform.EPlatformType 	m_type;
	public float					m_moveSpeed;



	// Private Variables
	private Actor 					m_attachment;
	private bool 					m_jumpedOn;
	private bool					m_onScreen;




	public Actor Attachment
	{
		get { return m_attachment; }
	}

	public bool OnScreen
	{
		get { return m_onScreen; }
	}

	#region Heartbeat Functions
	public override void Heartbeat ()
	{
		base.Heartbeat ();

		if(!gameObject.activeInHierarchy)
		{
			return;
		}

		CheckOnScreen();

		// Despawns only when the platform is both off-screen and below zero, so an off-screen
		// platform above y 0 is kept.
		if(!m_onScreen)
		{	
			if(Moveable.Position.y < 0)
			{
				Despawn();
			}
		}
	}

	#endregion

	#region Private Functions
	void CheckOnScreen()
	{
		bool onScreen = false;
		// Visible if any non-null renderer is visible; with no renderers the platform counts as
		// off-screen.
		for (int i = 0; i < m_renderers.Length; i++)
		{
			if(m_renderers[i] != null && m_renderers[i].isVisible)
			{
				onScreen = true;
				break;
			}
		}
		
		m_onScreen = onScreen;
	}
	#endregion
	#region Public Functions
	public void Hide()
	{
		for (int i = 0; i < m_renderers.Length; i++)
		{
			m_renderers[i].enabled = false;
		}
	}
	
	public void UsePlatform()
	{	
		// Play jump sfx
		if(m_audioJump.Length > 0)
		{
			SharedData.PlayAudio(m_audioJump);
		}

		// Spawn jump FX
		if(m_fxJump != null)
		{
			SharedData.SpawnFX(m_fxJump, gameObject, 1);
		}

		// Spawn Destruct FX
		if(m_fxDestruct != null)
		{
			SharedData.SpawnFX(m_fxDestruct, gameObject, 1);
		}

		bool remove = false;

		// Only the first landing counts; m_jumpedOn is cleared in OnSpawned, so a reused platform
		// counts again.
		if(!m_jumpedOn)
		{
			// If it was already jumped on, don't count it again.
			switch(m_type)
			{
			case Platform.EPlatformType.BREAKABLE:
				remove = true;
				break;
			case Platform.EPlatformType.UNBREAKABLE:
				break;
			}
			
			m_jumpedOn = true;
			
		}
		
		// Setup to be deleted
		if(remove)
		{
			Despawn();
		}
	}
	#endregion

	#region Attachment Functions
	
	public void SetAttachment(Actor InAttachment)
	{	
		m_attachment = InAttachment;

		// Renderers are collected again here and on spawn, so visibility checks and Hide cover
		// whatever is under the object at that moment.
		m_renderers = gameObject.GetComponentsInChildren<Renderer>();

	}

	public void NullAttachment()
	{
		m_attachment = null;
	}

	void RemoveAttachment()
	{
		// check for a child bonus or monkey and delete it first
		List<Actor> childActors = new List<Actor>();
		childActors = SharedData.GetAllChildActors(gameObject.transform, false);
		foreach(Actor child in childActors)
		{
			Bonus bonus = child.GetComponent<Bonus>();
			Monkey monkey = child.GetComponent<Monkey>();
			// Despawns children that are spawned or carry a Bonus or Monkey component; other
			// children stay attached.
			if(child.Spawned || bonus != null || monkey != null)
			{
				child.Despawn();
			}
		}
		
		m_attachment = null;
	}
	#endregion
	
	#region Scene Functions
	public override void Despawn()
	{
		base.Despawn ();

		SharedData.Despawn(this.gameObject.transform, "Platforms");
	}
	
	public override void OnDespawned ()
	{
		base.OnDespawned ();
		RemoveAttachment();

		if(Moveable != null)
		{
			Destroy(Moveable);
		}
		
		Core.GameManager.ObjectManager.LevelManager.ResetPlatform(this);
	}
	
	public override void OnSpawned ()
	{
		base.OnSpawned ();
		m_jumpedOn = false;

		m_renderers = gameObject.GetComponentsInChildren<Renderer>();

	}
	#endregion	

}
