// Stand-in for the achievements service plug-in's AGSAchievementsClient: reports achievement progress.
// There is no service here: progress is kept per achievement id in memory.
using System;
using System.Collections.Generic;

/// <summary>
/// Records the progress sent per achievement id (the highest percentage so far, 0..100, as the
/// service keeps it) and answers each update at once with UpdateAchievementSucceededEvent, or
/// UpdateAchievementFailedEvent when the service is not ready or the id is empty.
/// </summary>
public static class AGSAchievementsClient
{
	#region Fields
	private static readonly Dictionary<string, float> s_progress = new Dictionary<string, float>();
	#endregion

	#region Events
	public static event Action<string> UpdateAchievementSucceededEvent;
	public static event Action<string, string> UpdateAchievementFailedEvent;
	#endregion

	#region Progress
	public static void UpdateAchievementProgress(string InAchievementID, float InProgress)
	{
		if (!AGSClient.IsServiceReady())
		{
			Fail(InAchievementID, "Service not ready");
			return;
		}
		if (string.IsNullOrEmpty(InAchievementID))
		{
			Fail(InAchievementID, "No achievement id");
			return;
		}

		float _progress = Math.Max(0f, Math.Min(100f, InProgress));
		float _previous;
		if (!s_progress.TryGetValue(InAchievementID, out _previous) || _progress > _previous)
		{
			s_progress[InAchievementID] = _progress;
		}

		if (UpdateAchievementSucceededEvent != null)
		{
			UpdateAchievementSucceededEvent(InAchievementID);
		}
	}

	/// <summary>
	/// The recorded progress of an achievement in percent (0 when none was sent).
	/// </summary>
	public static float GetProgress(string InAchievementID)
	{
		float _progress;
		if (InAchievementID != null && s_progress.TryGetValue(InAchievementID, out _progress))
		{
			return _progress;
		}
		return 0f;
	}

	/// <summary>
	/// True once 100 percent has been sent for the achievement.
	/// </summary>
	public static bool IsUnlocked(string InAchievementID)
	{
		return GetProgress(InAchievementID) >= 100f;
	}

	/// <summary>
	/// Forgets all recorded progress (a fresh account, for tests).
	/// </summary>
	public static void ClearProgress()
	{
		s_progress.Clear();
	}

	private static void Fail(string InAchievementID, string InError)
	{
		if (UpdateAchievementFailedEvent != null)
		{
			UpdateAchievementFailedEvent(InAchievementID, InError);
		}
	}
	#endregion
}
