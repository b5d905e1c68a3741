using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Play-session metrics. Each finished run is recorded as one line
/// "utcSeconds|playerId|score|surviveTime|height|gems|modeOfDeath" and the recorded lines are sent
/// to the game server through MobileConnect (command CTrans.METRICS, the lines under
/// NTrans.METRICS_SESSION inside the NTrans.METRICS_BATCH field). Lines stay recorded, also in a
/// file in the save folder, until a send of them succeeds; a failed send is tried again at the
/// next run's end or the next boot.
/// </summary>
public class MetricsControl : FENSANORMonoSingleton<MetricsControl>
{
	#region Variables
	public bool DEBUG_LOGS = false;

	/// <summary>
	/// The cache file's name in the save folder.
	/// </summary>
	public string cacheRelativeFilePath = "Metrics";

	/// <summary>
	/// A send still unanswered after this long (the connection and reply limits of MobileConnect)
	/// no longer blocks a new one.
	/// </summary>
	public const int SendWaitSeconds = MobileConnect.ConnectWaitSeconds + MobileConnect.ReplyWaitSeconds;

	private bool m_initialized = false;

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

	/// <summary>
	/// How many recorded sessions wait for a successful send.
	/// </summary>
	public int UnsentSessions
	{
		get { return m_sessions.Count; }
	}
	#endregion

	#region Functions
	/// <summary>
	/// Loads the sessions left unsent by an earlier run of the app and tries to send them. Runs once.
	/// </summary>
	public override void Init()
	{
		if (m_initialized)
		{
			return;
		}
		m_initialized = true;

		m_fullFilePath = SaveLoadManager.BasePath + cacheRelativeFilePath;
		m_sessions = SaveLoadManager.ReadFile(m_fullFilePath, false);

		if (DEBUG_LOGS)
		{
			Debug.Log("** Metrics: Initialized with " + m_sessions.Count + " unsent sessions");
		}

		DontDestroyOnLoad(this);

		SendSessions();
	}

	/// <summary>
	/// A negative id is stored as -1 (anonymous), as for the analytics.
	/// </summary>
	public void SetPlayerIdentifier(long InPlayerIdentifier)
	{
		if (InPlayerIdentifier < 0)
		{
			InPlayerIdentifier = -1;
		}

		m_playerIdentifier = InPlayerIdentifier;
	}

	/// <summary>
	/// Records one finished run (InModeOfDeath is the Actor_Player.EDamageType number) and sends
	/// every recorded session.
	/// </summary>
	public void LogSession(int InScore, int InSurviveTime, int InHeight, int InGems, int InModeOfDeath)
	{
		if (!m_initialized)
		{
			Init();
		}

		string line = EpochUtils.getNowUTCSecondsString() + "|" +
			m_playerIdentifier.ToString(CultureInfo.InvariantCulture) + "|" +
			InScore.ToString(CultureInfo.InvariantCulture) + "|" +
			InSurviveTime.ToString(CultureInfo.InvariantCulture) + "|" +
			InHeight.ToString(CultureInfo.InvariantCulture) + "|" +
			InGems.ToString(CultureInfo.InvariantCulture) + "|" +
			InModeOfDeath.ToString(CultureInfo.InvariantCulture);

		m_sessions.Add(line);
		SaveSessions();

		if (DEBUG_LOGS)
		{
			Debug.Log("** Metrics: session " + line);
		}

		SendSessions();
	}

	/// <summary>
	/// Sends every recorded session in one batch, unless a send is already in flight.
	/// </summary>
	private void SendSessions()
	{
		if (m_sessions.Count == 0)
		{
			return;
		}

		if (m_sending != null && (DateTime.UtcNow - m_sendStartUtc).TotalSeconds < SendWaitSeconds)
		{
			return;
		}

		List<string> batch = new List<string>(m_sessions);
		m_sending = batch;
		m_sendStartUtc = DateTime.UtcNow;

		Dictionary<string, List<string>> batchObject = new Dictionary<string, List<string>>();
		batchObject[NTrans.METRICS_SESSION] = batch;
		string batchJson = JsonSerializer.Serialize(batchObject);

		// The one place that talks to the server: MobileConnect sends it as CTrans.METRICS with the
		// batch under NTrans.METRICS_BATCH.
		MobileConnect.instance.SendMetrics(batchJson,
			delegate(Dictionary<string, object> InReply)
			{
				OnSendSucceeded(batch);
			},
			delegate(string InReason)
			{
				OnSendFailed(batch, InReason);
			});
	}

	private void OnSendSucceeded(List<string> InBatch)
	{
		for (int i = 0; i < InBatch.Count; i++)
		{
			m_sessions.Remove(InBatch[i]);
		}
		SaveSessions();

		if (m_sending == InBatch)
		{
			m_sending = null;
		}

		if (DEBUG_LOGS)
		{
			Debug.Log("** Metrics: sent " + InBatch.Count + " sessions");
		}
	}

	private void OnSendFailed(List<string> InBatch, string InReason)
	{
		if (m_sending == InBatch)
		{
			m_sending = null;
		}

		if (DEBUG_LOGS)
		{
			Debug.Log("** Metrics: send failed (" + InReason + "), " + m_sessions.Count + " sessions kept");
		}
	}

	private void SaveSessions()
	{
		if (string.IsNullOrEmpty(m_fullFilePath))
		{
			return;
		}

		SaveLoadManager.SaveData(m_fullFilePath, m_sessions.ToArray(), true, false);
	}
	#endregion
}
