/*
 * Pooled scenery actor configured by SetPointOfInterest, whose info must be set before Initialize
 * applies its scale. While visible, it starts a looping sound once per spawn, rotates, and sets
 * its move speed once. When hidden below y 0 it despawns to the POI pool and fades its sound out.
 */
using UnityEngine;

public class PointOfInterest : Actor
{
	private DataHolder_POI.PointOfInterestInfo		m_pointOfInterestInfo;

	private bool									m_moveSpeedSet;

	public string									m_audioLoop;

	private AudioObject 							m_audioObject;

	#region Public Functions
	public void SetPointOfInterest(DataHolder_POI.PointOfInterestInfo InPOI)
	{
		m_pointOfInterestInfo = InPOI;
	}
	#endregion

	#region Inherit UP

	public override void Initialize ()
	{
		base.Initialize ();

		m_spawnedModel.transform.localScale = m_pointOfInterestInfo.m_scale;
	}

	public override void Heartbeat ()
	{
		base.Heartbeat ();
		bool inView = SharedData.IsVisible(m_renderers);
		// The early return stops sound, rotation and speed setup while the object is off-screen.
		if(!inView)
		{
			if(this.gameObject.transform.position.y < 0)
			{
				Despawn();
			}
			return;
		}

		if(m_audioObject == null && m_audioLoop.Length > 0)
		{
			m_audioObject = SharedData.PlayAudio(m_audioLoop);
		}

		if(m_pointOfInterestInfo != null)
		{
			if(m_pointOfInterestInfo.m_rotationSpeed != 0 && !Core.GameManager.GetPaused())
			{
				// Rotates by m_rotator times m_rotationSpeed per second, scaled by deltaTime, and
				// not while the game is paused.
				gameObject.transform.Rotate(m_pointOfInterestInfo.m_rotator * m_pointOfInterestInfo.m_rotationSpeed * Time.deltaTime);
			}

			if(!m_moveSpeedSet && Moveable != null)
			{
				Moveable.SetMoveSpeed(m_pointOfInterestInfo.m_moveSpeed);
				Moveable.SetLimitMovement(false);
				m_moveSpeedSet = true;
			}
		}
	}

	public override void OnSpawned()
	{
		base.OnSpawned();

		// Cleared so a pooled object applies its speed again and restarts its sound.
		m_moveSpeedSet = false;
		m_audioObject = null;
	}

	public override void OnDespawned()
	{
		base.OnDespawned();

		if(m_audioObject != null)
		{
			m_audioObject.stopAfterFadeOut = true;
			m_audioObject.FadeOut(0.15f);
			m_audioObject = null;
		}
	}
	
	public override void Despawn()
	{
		base.Despawn ();
		SharedData.Despawn(this.gameObject.transform, SharedData.EObjectPool.POI.ToString());
	}

	#endregion

}
