/*
 * Base powerup whose particles stay hidden from Initialize until Use. Use marks the powerup used,
 * logs an analytics event with the shop id, records a use in the stats and shows the particles.
 * ShopData must be set before Use.
 */
using UnityEngine;

public class Powerup : Actor
{
	private DataHolder_Shop.ShopData 				m_shopData;
	public DataHolder_Shop.ShopData ShopData
	{
		get { return m_shopData; }
		set { m_shopData = value; }
	}

	public GameObject 								m_particles;

	// Variables
	protected bool									m_used;


	#region Inherit Up Functions
	public override void Initialize ()
	{
		base.Initialize ();

		SharedData.SetActive(m_particles, false);
	}
	#endregion

	#region Public Functions
	public virtual void Use()
	{
		m_used = true;
		Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.GAME_POWERUP, m_shopData.m_id.ToString());
		Core.StatManager.UsePowerupUses(m_shopData);
		SharedData.SetActive(m_particles, true);
	}
	#endregion




}
