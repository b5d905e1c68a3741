using UnityEngine;

/// <summary>
/// The game's analytics events: each is an EURI with a short parameter, queued through
/// AnalyticsControl under the EURI's name in lower case (e.g. EURI.DEATH with "falling" gives
/// "death" / "falling").
/// </summary>
public class AnalyticsManager
{
	#region Enums
	public enum EURI
	{
		APP,
		DEATH,
		GAME_POWERUP,
		LEADERBOARD,
		PORTRAIT,
		SETTINGS,
		SHOP_POWERUPS
	}
	#endregion

	#region Functions
	/// <summary>
	/// Nothing is due per frame: AnalyticsControl sends the queued events when the app pauses or quits.
	/// </summary>
	public void Heartbeat()
	{
	}

	public void AnalyticsEvent(EURI InUri, string InParam)
	{
		AnalyticsControl.instance.TrackEvent(InUri.ToString().ToLowerInvariant(), InParam);
	}
	#endregion
}
