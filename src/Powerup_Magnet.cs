/*
 * Magnet powerup. On the first heartbeat after Use while the player is alive, it registers a
 * magnet and starts a loop sound; from then on it pulls each on-screen gem within m_range toward
 * the player at m_suckSpeed. A positive Lifetime counts down and resets the magnet when it runs
 * out. Destruction releases homing gems and stops the sound.
 */
using UnityEngine;

public class Powerup_Magnet : Powerup
{
	// Variables
	public float	m_suckSpeed = 5;
	public float	m_range = 2;
	public float	Lifetime;
	bool			m_isUsed;
	

	
	#region Inherit Up Functions
	public override void Heartbeat ()
	{
		base.Heartbeat ();
		if(!m_used || !Core.GameManager.ObjectManager.Player.Alive)
		{
			return;
		}
		

		if(!m_isUsed)
		{
			Core.GameManager.ObjectManager.Player.AddMagnets();
			SharedData.PlayAudio("Boost Magnet Loop");
			m_isUsed = true;
		}
		
		// The reset fires once, on the frame Lifetime crosses zero: 0.05 with frames of 0.033
		// drops to 0.017, then below zero. A zero or negative Lifetime never counts down.
		if(Lifetime > 0)
		{
			Lifetime -= Time.deltaTime;
			if(Lifetime <= 0)
			{
				Core.GameManager.ObjectManager.Player.ResetMagnet();
			}
		}
		
		for(int i = 0; i < Core.GameManager.ObjectManager.LevelManager.GemsOnScreen.Count; i++)
		{
			Bonus_Gem gem = Core.GameManager.ObjectManager.LevelManager.GemsOnScreen[i];
			float dist = Vector3.Distance(gameObject.transform.position, gem.transform.position);
			if(dist <= m_range && !gem.MovingToPlayer)
			{
				gem.MoveToPlayer(true, m_suckSpeed);
			}
		}

		
	}
	
	public override void Use()
	{
		base.Use ();
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
		
		// Release any gems still in flight so they do not keep homing after the magnet is gone;
		// walked from the end, since a released gem leaves the list.
		for(int i = Core.GameManager.ObjectManager.LevelManager.GemsOnScreen.Count - 1; i >= 0; i--)
		{
			Bonus_Gem gem = Core.GameManager.ObjectManager.LevelManager.GemsOnScreen[i];
			if(gem.MovingToPlayer)
			{
				gem.MoveToPlayer(false, 5);
			}
		}
		
		if(m_isUsed)
		{
			SharedData.PlayAudio("boost magnet stop");
			SharedData.StopAudio("Boost Magnet Loop", 0.25f);
		}	
	}
	#endregion
	
	#region Private Functions
	#endregion
}
