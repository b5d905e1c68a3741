using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Play-session metrics. Each finished run is recorded as one line
/// "utcSeconds|playerId|score|surviveTime|height|gems|modeOfDeath" and the recorded lines are sent
/// to the game server through MobileConnect.SendMetrics. Lines stay recorded, also in a file in the
/// save folder, until a send of them succeeds; a failed send is tried again at the next run's end
/// or the next boot.
/// </summary>
public class MetricsControl : FENSANORMonoSingleton<MetricsControl>
{
	#region Variables
	/// <summary>
	/// A send still unanswered after this long (the connection and reply limits of MobileConnect)
	/// no longer blocks a new one.
	/// </summary>
	private const int SendWaitSeconds = MobileConnect.ConnectWaitSeconds + MobileConnect.ReplyWaitSeconds;

	/// <summary>
	/// -1 anonymous, 0 before any id is set, else the server's user id.
	/// </summary>
	private long m_playerIdentifier = 0;

	private string m_fullFilePath;

	/// <summary>
	/// Recorded sessions not yet confirmed by the server, oldest first.
	/// </summary>
	private List<string> m_sessions = new List<string>();

	/// <summary>
	/// The lines of the send in flight, or null.
	/// </summary>
	private List<string> m_sending = null;

	private DateTime m_sendStartUtc;
	#endregion

	#region Properties
	public long PlayerIdentifier
	{
		get { return m_playerIdentifier; }
	}

	public int UnsentSessions
	{
		get { return m_sessions.Count; }
	}
	#endregion

	#region Functions
	/// <summary>
	/// Loads the sessions left unsent by an earlier run of the app and tries to send them.
	/// </summary>
	public override void Init()
	{
		m_fullFilePath = SaveLoadManager.BasePath + "Metrics";
		m_sessions = SaveLoadManager.ReadFile(m_fullFilePath, false);
		DontDestroyOnLoad(this);
		SendSessions();
	}

	/// <summary>
	/// A negative id is stored as -1 (anonymous), as for the analytics.
	/// </summary>
	public void SetPlayerIdentifier(long InPlayerIdentifier)
	{
		m_playerIdentifier = Math.Max(InPlayerIdentifier, -1);
	}

	/// <summary>
	/// Records one finished run (InModeOfDeath is the Actor_Player.EDamageType number) and sends
	/// every recorded session.
	/// </summary>
	public void LogSession(int InScore, int InSurviveTime, int InHeight, int InGems, int InModeOfDeath)
	{
		m_sessions.Add(string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}|{4}|{5}|{6}",
			EpochUtils.getNowUTCSecondsString(), m_playerIdentifier, InScore, InSurviveTime, InHeight, InGems, InModeOfDeath));
		SaveLoadManager.SaveData(m_fullFilePath, m_sessions.ToArray(), true, false);
		SendSessions();
	}

	/// <summary>
	/// Sends every recorded session in one batch, unless a send is already in flight.
	/// </summary>
	private void SendSessions()
	{
		if (m_sessions.Count == 0 || (m_sending != null && (DateTime.UtcNow - m_sendStartUtc).TotalSeconds < SendWaitSeconds))
		{
			return;
		}

		List<string> batch = new List<string>(m_sessions);
		m_sending = batch;
		m_sendStartUtc = DateTime.UtcNow;
		MobileConnect.instance.SendMetrics(batch,
			delegate(object InData, string InBinary)
			{
				m_sessions.RemoveAll(batch.Contains);
				SaveLoadManager.SaveData(m_fullFilePath, m_sessions.ToArray(), true, false);
				SendDone(batch);
			},
			delegate(object InData, string InBinary)
			{
				SendDone(batch);
			});
	}

	private void SendDone(List<string> InBatch)
	{
		if (m_sending == InBatch)
		{
			m_sending = null;
		}
	}
	#endregion
}
