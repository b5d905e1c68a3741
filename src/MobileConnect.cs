using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The game's client for its own game server (login, buddies, leaderboards, high scores, gem and
/// Joey transfers, metrics). The server's address comes from the setting GAME_SERVER (host:port,
/// default 127.0.0.1:47000).
///
/// Wire format: one TCP connection per request, UTF-8, one JSON object per line.
///   request:  {"c":CTrans command,"qId":query number,"ts":unix seconds,"d":{NTrans field:value ...}}
///   reply:    {"c":same command,"qId":same number,"d":{"s":true|false, NTrans field:value ...}}
/// Every request's "d" carries the device ("ajDev") and, once logged in, the user id ("ajUid") and
/// the token that the login reply gave ("ajAuTk").
///
/// | command (CTrans)        | request fields ("d")                 | reply fields ("d")                         |
/// |-------------------------|--------------------------------------|--------------------------------------------|
/// | AUTHENTICATE ajAu       | ajUsr, ajPss                         | s, ajUid, ajAuTk, ajUsr / s false, fR      |
/// | GET_BUDDIES ajGb        | gm (gmJu/gmSu), lde (ldeW/ldeF)      | s, ajBl [ {ajBn, ajBuId, ajHs, ajHsMd} ]   |
/// | GET_LEADERBOARD ajGlb   | gm, lde                              | s, ajLb [ {ajUsr, ajHs, ajHsMd} ], ajMyR   |
/// | SET_HIGH_SCORE ajHs     | ajHs, ajHsMd {"1".."14"}, gm         | s, ajHs (best kept), ajMyR                 |
/// | GRANT_GEMS ajGm         | ajgA (gems offered)                  | s, tdG, trG, tlS / s false, tdG 0, tlS     |
/// | GET_JOEY_UNLOCKED ajGju | -                                    | s, ajUJU, ajJU, tlS                        |
/// | GRANT_JOEY ajJo         | -                                    | s, ajJU, ajUJU / s false, tlS              |
/// | METRICS me              | meB {meS [sessions]}                 | s, meS (sessions kept)                     |
///
/// A reply whose "s" is true goes to the success callback, any other to the fail callback, both
/// with the reply's "d" as a Dictionary&lt;string,object&gt; (numbers long or double, arrays
/// List&lt;object&gt;). Callbacks run on the main thread, from Update, on a frame after the
/// request. A refused connection, an offline device or a broken reply fails as
/// {"s":false,"fR":reason}; a request the server never answers gets no callback (the callers time
/// out themselves). Headless frames take no real time, so Update waits for each request once, up
/// to FrameWaitMilliseconds.
/// </summary>
public class MobileConnect : FENSANORMonoSingleton<MobileConnect>
{
	#region Types
	/// <summary>
	/// The shape of every callback: the reply dictionary and the binary part, which this protocol
	/// never fills (always "").
	/// </summary>
	public delegate void ServerCallback(object InData, string InBinary);
	
	/// <summary>
	/// One request from the moment it is made until its reply is handed over. Filled on the main
	/// thread, completed on a worker thread, delivered on the main thread.
	/// </summary>
	private class Request
	{
		public string											m_command;
		public Dictionary<string,object>						m_fields;
		public ServerCallback									m_success;
		public ServerCallback									m_fail;
		/// <summary>
		/// The finished-frame count when the request was made; the reply waits for a higher one.
		/// </summary>
		public int												m_sentFrame;
		public Dictionary<string,object>						m_reply;
		public ManualResetEventSlim								m_done = new ManualResetEventSlim(false);
	}
	#endregion
	
	public const string 										DEFAULT_SERVER = "127.0.0.1:47000";
	
	/// <summary>
	/// A connection not made within this time counts as refused (fail callback).
	/// </summary>
	public const int											ConnectWaitSeconds = 5;
	
	/// <summary>
	/// A reply that has not come within this time is given up silently (no callback).
	/// </summary>
	public const int											ReplyWaitSeconds = 60;
	
	/// <summary>
	/// Stands for the real time that frames take on a device: a server that answers in time is
	/// answered on the next frame also when frames run faster than real time (headless).
	/// </summary>
	private const int											FrameWaitMilliseconds = 2000;
	
	/// <summary>
	/// The server's user id of the logged-in account; 0 when nobody is logged in.
	/// </summary>
	public long													userId = 0;
	
	private string												m_authToken = string.Empty;
	
	/// <summary>
	/// Counts finished frames (LateUpdate calls), so a reply is never handed over on the frame of
	/// its request.
	/// </summary>
	private int													m_frame = 0;
	
	private static int											m_queryId = 0;
	
	/// <summary>
	/// Completed requests waiting for Update; written by worker threads under its lock.
	/// </summary>
	private List<Request>										m_replies = new List<Request>();
	
	/// <summary>
	/// Requests sent and not waited for yet (main thread only).
	/// </summary>
	private List<Request>										m_inFlight = new List<Request>();
	
	#region Properties
	/// <summary>
	/// The game server's address, host:port, from the setting GAME_SERVER (default
	/// DEFAULT_SERVER). The only place that reads the setting; the host starts its server there.
	/// </summary>
	public static string ServerAddress
	{
		get
		{
			string address = Environment.GetEnvironmentVariable("GAME_SERVER");
			return string.IsNullOrEmpty(address) ? DEFAULT_SERVER : address.Trim();
		}
	}
	#endregion
	
	#region Initializers
	public void init()
	{
		DontDestroyOnLoad(this);
	}
	#endregion
	
	#region Update
	/// <summary>
	/// Hands each reply of an earlier frame to its callback on the main thread. A reply is taken
	/// off the queue before its callback runs, so a callback that throws is not run twice.
	/// </summary>
	void Update()
	{
		DateTime until = DateTime.UtcNow.AddMilliseconds(FrameWaitMilliseconds);
		for(int i = m_inFlight.Count - 1; i >= 0; i--)
		{
			if(m_inFlight[i].m_sentFrame < m_frame)
			{
				m_inFlight[i].m_done.Wait((int)Math.Max(0, (until - DateTime.UtcNow).TotalMilliseconds));
				m_inFlight.RemoveAt(i);
			}
		}
		
		while(true)
		{
			Request request;
			lock(m_replies)
			{
				request = m_replies.Find(delegate(Request InRequest) { return InRequest.m_sentFrame < m_frame; });
				m_replies.Remove(request);
			}
			if(request == null)
			{
				break;
			}
			Deliver(request);
		}
	}
	
	/// <summary>
	/// Runs after every Update of the frame, so a request made anywhere in this frame is answered
	/// in the next frame's Update at the earliest.
	/// </summary>
	void LateUpdate()
	{
		++m_frame;
	}
	
	private void Deliver(Request InRequest)
	{
		Dictionary<string,object> reply = InRequest.m_reply;
		bool success = true.Equals(reply.GetValueOrDefault(NTrans.SUCCESS));
		if(InRequest.m_command == CTrans.AUTHENTICATE)
		{
			if(success)
			{
				userId = Convert.ToInt64(reply[NTrans.ANIMALJAM_USERID]);
				m_authToken = Convert.ToString(reply[NTrans.ANIMALJAM_AUTHTOKEN]);
			}
			else
			{
				AnimalJamLogout();
			}
		}
		
		ServerCallback callback = success ? InRequest.m_success : InRequest.m_fail;
		if(callback != null)
		{
			callback(reply, string.Empty);
		}
	}
	#endregion
	
	#region Account
	/// <summary>
	/// Checks the name and password with the server. On success userId is set before InSuccess
	/// runs.
	/// </summary>
	public void AnimalJamLogin(string InUserName, string InPassword, ServerCallback InSuccess, ServerCallback InFail)
	{
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.ANIMALJAM_USERNAME] = InUserName;
		fields[NTrans.ANIMALJAM_PASSWORD] = InPassword;
		Send(CTrans.AUTHENTICATE, fields, InSuccess, InFail);
	}
	
	/// <summary>
	/// Forgets the login on this side only (the protocol has no logout command).
	/// </summary>
	public void AnimalJamLogout()
	{
		userId = 0;
		m_authToken = string.Empty;
	}
	#endregion
	
	#region Leaderboards
	/// <summary>
	/// InMode is NTrans.GAME_MODE_JUMP or GAME_MODE_SURVIVOR, InPeriod LEADERBOARD_EPOCH_WEEKLY or
	/// LEADERBOARD_EPOCH_FOREVER.
	/// </summary>
	public void GetBuddies(string InMode, string InPeriod, ServerCallback InSuccess, ServerCallback InFail)
	{
		Send(CTrans.GET_BUDDIES, BoardFields(InMode, InPeriod), InSuccess, InFail);
	}
	
	public void GetLeaderboard(string InMode, string InPeriod, ServerCallback InSuccess, ServerCallback InFail)
	{
		Send(CTrans.GET_LEADERBOARD, BoardFields(InMode, InPeriod), InSuccess, InFail);
	}
	
	private static Dictionary<string,object> BoardFields(string InMode, string InPeriod)
	{
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.GAME_MODE] = InMode;
		fields[NTrans.LEADERBOARD_EPOCH] = InPeriod;
		return fields;
	}
	
	/// <summary>
	/// Submits one run to the boards of InMode; InMeta is sent as it is.
	/// </summary>
	public void SetHighScore(int InScore, Dictionary<string,int> InMeta, string InMode, ServerCallback InSuccess, ServerCallback InFail)
	{
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.ANIMALJAM_HIGHSCORE] = InScore;
		fields[NTrans.ANIMALJAM_HIGHSCORE_METADATA] = InMeta;
		fields[NTrans.GAME_MODE] = InMode;
		Send(CTrans.SET_HIGH_SCORE, fields, InSuccess, InFail);
	}
	#endregion
	
	#region Transfers
	public void GrantGems(int InAmount, ServerCallback InSuccess, ServerCallback InFail)
	{
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.ANIMALJAM_GRANT_AMOUNT] = InAmount;
		Send(CTrans.GRANT_GEMS, fields, InSuccess, InFail);
	}
	
	public void GetJoeyUnlockedStatus(ServerCallback InSuccess, ServerCallback InFail)
	{
		Send(CTrans.GET_JOEY_UNLOCKED, new Dictionary<string, object>(), InSuccess, InFail);
	}
	
	public void GrantJoey(ServerCallback InSuccess, ServerCallback InFail)
	{
		Send(CTrans.GRANT_JOEY, new Dictionary<string, object>(), InSuccess, InFail);
	}
	#endregion
	
	#region Metrics
	/// <summary>
	/// Sends play sessions (MetricsControl's lines); works logged in or not.
	/// </summary>
	public void SendMetrics(List<string> InSessions, ServerCallback InSuccess, ServerCallback InFail)
	{
		Dictionary<string,object> batch = new Dictionary<string, object>();
		batch[NTrans.METRICS_SESSION] = InSessions;
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.METRICS_BATCH] = batch;
		Send(CTrans.METRICS, fields, InSuccess, InFail);
	}
	#endregion
	
	#region Sending
	/// <summary>
	/// Adds the common fields and starts the exchange off the main thread. Offline, the request is
	/// not sent and fails on the next frame.
	/// </summary>
	private void Send(string InCommand, Dictionary<string,object> InFields, ServerCallback InSuccess, ServerCallback InFail)
	{
		InFields[NTrans.ANIMALJAM_DEVICE] = SystemInfo.deviceUniqueIdentifier;
		if(m_authToken.Length > 0)
		{
			InFields[NTrans.ANIMALJAM_AUTHTOKEN] = m_authToken;
			InFields[NTrans.ANIMALJAM_USERID] = userId;
		}
		
		Request request = new Request();
		request.m_command = InCommand;
		request.m_fields = InFields;
		request.m_success = InSuccess;
		request.m_fail = InFail;
		request.m_sentFrame = m_frame;
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Complete(request, FailReply("offline"));
			return;
		}
		
		string address = ServerAddress;
		m_inFlight.Add(request);
		Task.Run(delegate()
		{
			Exchange(request, address);
		});
	}
	
	/// <summary>
	/// Runs on a worker thread: connect, write the request line, read the reply line. Silence is
	/// dropped.
	/// </summary>
	private void Exchange(Request InRequest, string InAddress)
	{
		Dictionary<string,object> message = new Dictionary<string, object>();
		message[NTrans.COMMAND] = InRequest.m_command;
		message[NTrans.QUERY_ID] = Interlocked.Increment(ref m_queryId);
		message[NTrans.TIMESTAMP] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		message[NTrans.DATA] = InRequest.m_fields;
		
		using(TcpClient client = new TcpClient())
		{
			try
			{
				int colon = InAddress.LastIndexOf(':');
				if(!client.ConnectAsync(InAddress.Substring(0, colon), int.Parse(InAddress.Substring(colon + 1))).Wait(ConnectWaitSeconds * 1000))
				{
					throw new TimeoutException();
				}
				byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message) + "\n");
				client.GetStream().Write(bytes, 0, bytes.Length);
			}
			catch(Exception)
			{
				Complete(InRequest, FailReply("connect"));
				return;
			}
			
			string replyLine = null;
			try
			{
				client.ReceiveTimeout = ReplyWaitSeconds * 1000;
				replyLine = new StreamReader(client.GetStream(), Encoding.UTF8).ReadLine();
			}
			catch(Exception)
			{
			}
			if(replyLine == null)
			{
				return;
			}
			
			Dictionary<string,object> reply = null;
			try
			{
				using(JsonDocument document = JsonDocument.Parse(replyLine))
				{
					reply = (ToPlain(document.RootElement) as Dictionary<string,object>)[NTrans.DATA] as Dictionary<string,object>;
				}
			}
			catch(Exception)
			{
			}
			Complete(InRequest, reply != null ? reply : FailReply("reply"));
		}
	}
	
	private void Complete(Request InRequest, Dictionary<string,object> InReply)
	{
		InRequest.m_reply = InReply;
		lock(m_replies)
		{
			m_replies.Add(InRequest);
		}
		InRequest.m_done.Set();
	}
	
	private static Dictionary<string,object> FailReply(string InReason)
	{
		Dictionary<string,object> reply = new Dictionary<string, object>();
		reply[NTrans.SUCCESS] = false;
		reply[NTrans.FAIL_REASON] = InReason;
		return reply;
	}
	
	/// <summary>
	/// JSON to the plain values the callers cast: objects to Dictionary&lt;string,object&gt;,
	/// arrays to List&lt;object&gt;, whole numbers to long, other numbers to double.
	/// </summary>
	private static object ToPlain(JsonElement InElement)
	{
		switch(InElement.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string,object> dictionary = new Dictionary<string, object>();
				foreach(JsonProperty property in InElement.EnumerateObject())
				{
					dictionary[property.Name] = ToPlain(property.Value);
				}
				return dictionary;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach(JsonElement item in InElement.EnumerateArray())
				{
					list.Add(ToPlain(item));
				}
				return list;
			case JsonValueKind.String:
				return InElement.GetString();
			case JsonValueKind.Number:
				long whole;
				if(InElement.TryGetInt64(out whole))
				{
					return whole;
				}
				return InElement.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
	#endregion
}
