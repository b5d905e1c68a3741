/*
 * Shield powerup: after Use, the first heartbeat with the player alive registers a shield and
 * plays a sound whose name is built from ShopData.m_index. A positive Lifetime counts down and
 * resets the shield once when it reaches zero.
 */
using UnityEngine;

public class Powerup_Shield : Powerup
{
	bool m_isUsed;
	public float Lifetime;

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
			Core.GameManager.ObjectManager.Player.AddShields();
			SharedData.PlayAudio("Boost Shield " + ShopData.m_index.ToString());
			m_isUsed = true;
		}

		if(Lifetime > 0)
		{
			Lifetime -= Time.deltaTime;
			if(Lifetime <= 0)
			{
				Core.GameManager.ObjectManager.Player.ResetShield();
			}
		}
	
		
	}
	#endregion
	
	#region Public Functions
	#endregion
	
	#region Private Functions
	#endregion
}
