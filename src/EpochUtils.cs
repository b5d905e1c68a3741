using System;
using System.Globalization;

/// <summary>
/// Unix time helpers for time stamps sent to the servers.
/// </summary>
public static class EpochUtils
{
	#region Functions
	/// <summary>
	/// The current time as whole seconds since 1970-01-01 UTC, in invariant digits (e.g. "1765700000").
	/// </summary>
	public static string getNowUTCSecondsString()
	{
		long seconds = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		return seconds.ToString(CultureInfo.InvariantCulture);
	}
	#endregion
}
