/*
 * Jetpack powerup: Use switches the player to jetpack jumping with m_multiplier and
 * m_accelMultiplier and starts the rocket sounds. After that, each heartbeat while the player is
 * falling stops the loop, plays the stop sound and resets the jetpack.
 */
using UnityEngine;

public class Powerup_Jetpack : Powerup
{
	// Variables
	public int 	m_multiplier = 20;
	public float m_accelMultiplier = 2;
	
	#region Inherit Up Functions
	public override void Heartbeat ()
	{
		base.Heartbeat ();
		
		if(!m_used)
		{
			return;
		}

		if(Core.GameManager.ObjectManager.Player.Falling)
		{
			SharedData.StopAudio("rocketPackLp", 0.25f);
			SharedData.PlayAudio("rocketPackStop");
			Core.GameManager.ObjectManager.Player.ResetJetpack();
		}
	}
	#endregion
	
	#region Public Functions
	public override void Use()
	{
		base.Use ();
		Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.JETPACK, m_multiplier, m_accelMultiplier, true);
		
		Core.GameManager.ObjectManager.Player.AddJetpacks();

		SharedData.PlayAudio("rocketPackStart");
		SharedData.PlayAudio("rocketPackLp");

	}
	#endregion
	
	#region Private Functions
	#endregion
}
