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
/// A reply whose "s" is true goes to the success callback, any other reply to the fail callback,
/// both with the reply's "d" as a Dictionary&lt;string,object&gt; (JSON numbers as long or double,
/// arrays as List&lt;object&gt;, objects as Dictionary&lt;string,object&gt;). Callbacks run on the
/// main thread, from Update, on a frame after the request was made. A refused connection, an
/// offline device or a broken reply goes to the fail callback as {"s":false,"fR":reason}. A
/// request that the server never answers gets no callback at all: the socket gives up after
/// ReplyWaitSeconds off the main thread, and the callers' own time-out handles the rest. Headless
/// frames take no real time, so Update waits for each request once, up to FrameWaitMilliseconds.
/// </summary>
public class MobileConnect : FENSANORMonoSingleton<MobileConnect>
{
	#region Types
	/// <summary>
	/// The shape of every account callback: the reply dictionary and the binary part, which this
	/// protocol never fills (always "").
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
		/// <summary>
		/// The login session the request belongs to; replies for a session ended by a logout
		/// are dropped.
		/// </summary>
		public int												m_session;
		public bool												m_accountBound;
		public Dictionary<string,object>						m_reply;
		/// <summary>
		/// Set when m_reply is queued.
		/// </summary>
		public ManualResetEventSlim								m_done = new ManualResetEventSlim(false);
	}
	#endregion
	
	/// <summary>
	/// Used when GAME_SERVER is not set, or gives no port.
	/// </summary>
	public const string 										DEFAULT_SERVER = "127.0.0.1:47000";
	
	public const int											DEFAULT_PORT = 47000;
	
	/// <summary>
	/// A connection that is not made within this time counts as refused (fail callback).
	/// </summary>
	public const int											ConnectWaitSeconds = 5;
	
	/// <summary>
	/// A reply that has not come within this time is given up silently (no callback).
	/// </summary>
	public const int											ReplyWaitSeconds = 60;
	
	/// <summary>
	/// On the first frame after a request, Update waits up to this long for its reply. It stands
	/// for the real time that frames take on a device, so a server that answers in time is
	/// answered on the next frame also when frames run faster than real time (headless). Each
	/// request is waited for once; a later reply is handed over whenever it comes.
	/// </summary>
	public const int											FrameWaitMilliseconds = 2000;
	
	/// <summary>
	/// The server's user id of the logged-in account; 0 when nobody is logged in. StatManager
	/// prefixes its per-user pref keys with it, and the analytics player id is taken from it.
	/// </summary>
	public long													userId = 0;
	
	private string												m_authToken = string.Empty;
	
	private string												m_deviceId = string.Empty;
	
	private bool												m_initialized = false;
	
	/// <summary>
	/// Counts finished frames (LateUpdate calls), so a reply is never handed over on the frame of
	/// its request.
	/// </summary>
	private int													m_frame = 0;
	
	/// <summary>
	/// Raised by AnimalJamLogout; account replies from an earlier session are dropped.
	/// </summary>
	private int													m_session = 0;
	
	private static int											m_queryId = 0;
	
	private object												m_lock = new object();
	
	/// <summary>
	/// Completed requests waiting for Update; written by worker threads under m_lock.
	/// </summary>
	private List<Request>										m_replies = new List<Request>();
	
	/// <summary>
	/// Requests sent and not waited for yet (main thread only).
	/// </summary>
	private List<Request>										m_inFlight = new List<Request>();
	
	#region Properties
	/// <summary>
	/// The game server's address, host:port, from the setting GAME_SERVER (default
	/// 127.0.0.1:47000). The only place that reads the setting; the host starts its server there.
	/// </summary>
	public static string ServerAddress
	{
		get
		{
			string address = Environment.GetEnvironmentVariable("GAME_SERVER");
			if(string.IsNullOrEmpty(address))
			{
				address = DEFAULT_SERVER;
			}
			return address.Trim();
		}
	}
	#endregion
	
	#region Initializers
	/// <summary>
	/// Safe to call again: Core retries its initialisation every frame until it completes.
	/// </summary>
	public void init()
	{
		if(m_initialized)
		{
			return;
		}
		m_initialized = true;
		m_deviceId = SystemInfo.deviceUniqueIdentifier;
		DontDestroyOnLoad(this);
	}
	#endregion
	
	#region Update
	/// <summary>
	/// Hands each reply that arrived to its callback, one at a time, on the main thread, once a
	/// frame has ended since its request. A reply is taken off the queue before its callback runs,
	/// so a callback that throws is not run twice.
	/// </summary>
	void Update()
	{
		WaitForReplies();
		while(true)
		{
			Request request = null;
			lock(m_lock)
			{
				for(int i = 0; i < m_replies.Count; i++)
				{
					if(m_replies[i].m_sentFrame < m_frame)
					{
						request = m_replies[i];
						m_replies.RemoveAt(i);
						break;
					}
				}
			}
			if(request == null)
			{
				break;
			}
			Deliver(request);
		}
	}
	
	/// <summary>
	/// Gives the requests of earlier frames, once each, up to FrameWaitMilliseconds in all to get
	/// their reply.
	/// </summary>
	private void WaitForReplies()
	{
		if(m_inFlight.Count == 0)
		{
			return;
		}
		DateTime until = DateTime.UtcNow.AddMilliseconds(FrameWaitMilliseconds);
		for(int i = m_inFlight.Count - 1; i >= 0; i--)
		{
			Request request = m_inFlight[i];
			if(request.m_sentFrame < m_frame)
			{
				int left = (int)Math.Max(0, (until - DateTime.UtcNow).TotalMilliseconds);
				request.m_done.Wait(left);
				m_inFlight.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Runs after every Update of the frame, so a request made anywhere in this frame (Update,
	/// coroutine) is answered in the next frame's Update at the earliest.
	/// </summary>
	void LateUpdate()
	{
		++m_frame;
	}
	
	private void Deliver(Request InRequest)
	{
		if(InRequest.m_accountBound && InRequest.m_session != m_session)
		{
			Debug.Log("MobileConnect: reply to " + InRequest.m_command + " dropped after logout");
			return;
		}
		
		Dictionary<string,object> reply = InRequest.m_reply;
		bool success = reply.ContainsKey(NTrans.SUCCESS) && reply[NTrans.SUCCESS] is bool && (bool)reply[NTrans.SUCCESS];
		
		if(InRequest.m_command == CTrans.AUTHENTICATE)
		{
			if(success && reply.ContainsKey(NTrans.ANIMALJAM_USERID) && reply.ContainsKey(NTrans.ANIMALJAM_AUTHTOKEN))
			{
				userId = Convert.ToInt64(reply[NTrans.ANIMALJAM_USERID]);
				m_authToken = Convert.ToString(reply[NTrans.ANIMALJAM_AUTHTOKEN]);
			}
			else
			{
				success = false;
				ClearAccount();
			}
		}
		
		if(success)
		{
			if(InRequest.m_success != null)
			{
				InRequest.m_success(reply, string.Empty);
			}
		}
		else
		{
			if(InRequest.m_fail != null)
			{
				InRequest.m_fail(reply, string.Empty);
			}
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
		fields[NTrans.ANIMALJAM_USERNAME] = InUserName != null ? InUserName : string.Empty;
		fields[NTrans.ANIMALJAM_PASSWORD] = InPassword != null ? InPassword : string.Empty;
		Send(CTrans.AUTHENTICATE, fields, InSuccess, InFail, true);
	}
	
	/// <summary>
	/// Forgets the login on this side only (the protocol has no logout command). Replies still
	/// travelling for the old login are dropped.
	/// </summary>
	public void AnimalJamLogout()
	{
		ClearAccount();
		++m_session;
	}
	
	private void ClearAccount()
	{
		userId = 0;
		m_authToken = string.Empty;
	}
	#endregion
	
	#region Leaderboards
	/// <summary>
	/// InMode is NTrans.GAME_MODE_JUMP or GAME_MODE_SURVIVOR, InPeriod LEADERBOARD_EPOCH_WEEKLY or
	/// LEADERBOARD_EPOCH_FOREVER. The reply's "ajBl" holds the logged-in player and the buddies
	/// with a score on that board, best first.
	/// </summary>
	public void GetBuddies(string InMode, string InPeriod, ServerCallback InSuccess, ServerCallback InFail)
	{
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.GAME_MODE] = InMode;
		fields[NTrans.LEADERBOARD_EPOCH] = InPeriod;
		Send(CTrans.GET_BUDDIES, fields, InSuccess, InFail, true);
	}
	
	/// <summary>
	/// Same codes as GetBuddies; the reply's "ajLb" holds the best scores of every account on that
	/// board, best first, and "ajMyR" the logged-in player's rank (0 without a score).
	/// </summary>
	public void GetLeaderboard(string InMode, string InPeriod, ServerCallback InSuccess, ServerCallback InFail)
	{
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.GAME_MODE] = InMode;
		fields[NTrans.LEADERBOARD_EPOCH] = InPeriod;
		Send(CTrans.GET_LEADERBOARD, fields, InSuccess, InFail, true);
	}
	
	/// <summary>
	/// Submits one run; the server keeps it on the weekly and the all-time board of InMode if it
	/// beats the player's best there. InMeta is sent as it is, under "ajHsMd".
	/// </summary>
	public void SetHighScore(int InScore, Dictionary<string,int> InMeta, string InMode, ServerCallback InSuccess, ServerCallback InFail)
	{
		Dictionary<string,object> meta = new Dictionary<string, object>();
		if(InMeta != null)
		{
			foreach(KeyValuePair<string,int> pair in InMeta)
			{
				meta[pair.Key] = pair.Value;
			}
		}
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.ANIMALJAM_HIGHSCORE] = InScore;
		fields[NTrans.ANIMALJAM_HIGHSCORE_METADATA] = meta;
		fields[NTrans.GAME_MODE] = InMode;
		Send(CTrans.SET_HIGH_SCORE, fields, InSuccess, InFail, true);
	}
	#endregion
	
	#region Transfers
	/// <summary>
	/// Offers InAmount gems to the account; the reply says how many were taken ("tdG"), how many
	/// more can go before the allowance resets ("trG") and in how many seconds it resets ("tlS").
	/// </summary>
	public void GrantGems(int InAmount, ServerCallback InSuccess, ServerCallback InFail)
	{
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.ANIMALJAM_GRANT_AMOUNT] = InAmount;
		Send(CTrans.GRANT_GEMS, fields, InSuccess, InFail, true);
	}
	
	/// <summary>
	/// Asks whether the account ("ajUJU") and this device ("ajJU") have had a Joey, and how many
	/// seconds this device must still wait before it can send another ("tlS").
	/// </summary>
	public void GetJoeyUnlockedStatus(ServerCallback InSuccess, ServerCallback InFail)
	{
		Send(CTrans.GET_JOEY_UNLOCKED, new Dictionary<string, object>(), InSuccess, InFail, true);
	}
	
	/// <summary>
	/// Gives the account a Joey from this device; refused with "tlS" while the device must wait.
	/// </summary>
	public void GrantJoey(ServerCallback InSuccess, ServerCallback InFail)
	{
		Send(CTrans.GRANT_JOEY, new Dictionary<string, object>(), InSuccess, InFail, true);
	}
	#endregion
	
	#region Metrics
	/// <summary>
	/// Sends a batch of play sessions under "meB". InBatchJson is JSON text: an object with the
	/// sessions under "meS" (as MetricsControl sends), an array of sessions, or one session; text
	/// that is not JSON is sent as one string. InSuccess gets the reply ("meS": how many sessions
	/// the server kept); InFail gets the reason. Works logged in or not.
	/// </summary>
	public void SendMetrics(string InBatchJson, Action<Dictionary<string,object>> InSuccess, Action<string> InFail)
	{
		object batch = InBatchJson != null ? InBatchJson : string.Empty;
		try
		{
			using(JsonDocument document = JsonDocument.Parse(InBatchJson))
			{
				batch = ToPlain(document.RootElement);
			}
		}
		catch(Exception)
		{
		}
		
		Dictionary<string,object> fields = new Dictionary<string, object>();
		fields[NTrans.METRICS_BATCH] = batch;
		Send(CTrans.METRICS, fields,
			delegate(object InData, string InBinary)
			{
				if(InSuccess != null)
				{
					InSuccess(InData as Dictionary<string,object>);
				}
			},
			delegate(object InData, string InBinary)
			{
				if(InFail != null)
				{
					InFail(FailReason(InData as Dictionary<string,object>));
				}
			},
			false);
	}
	
	private static string FailReason(Dictionary<string,object> InReply)
	{
		if(InReply != null && InReply.ContainsKey(NTrans.FAIL_REASON))
		{
			return Convert.ToString(InReply[NTrans.FAIL_REASON]);
		}
		return "error";
	}
	#endregion
	
	#region Sending
	/// <summary>
	/// Adds the common fields and starts the exchange off the main thread. Offline, the request is
	/// not sent and fails on the next frame.
	/// </summary>
	private void Send(string InCommand, Dictionary<string,object> InFields, ServerCallback InSuccess, ServerCallback InFail, bool InAccountBound)
	{
		if(m_deviceId.Length == 0)
		{
			m_deviceId = SystemInfo.deviceUniqueIdentifier;
		}
		InFields[NTrans.ANIMALJAM_DEVICE] = m_deviceId;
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
		request.m_session = m_session;
		request.m_accountBound = InAccountBound;
		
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
	/// Runs on a worker thread: connect, write the request line, read the reply line. Only a reply
	/// or a failure to reach the server is queued; silence is dropped.
	/// </summary>
	private void Exchange(Request InRequest, string InAddress)
	{
		string host;
		int port;
		if(!ParseAddress(InAddress, out host, out port))
		{
			Complete(InRequest, FailReply("address"));
			return;
		}
		
		Dictionary<string,object> message = new Dictionary<string, object>();
		message[NTrans.COMMAND] = InRequest.m_command;
		message[NTrans.QUERY_ID] = Interlocked.Increment(ref m_queryId);
		message[NTrans.TIMESTAMP] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		message[NTrans.DATA] = InRequest.m_fields;
		string line = JsonSerializer.Serialize(message);
		
		using(TcpClient client = new TcpClient())
		{
			try
			{
				if(!client.ConnectAsync(host, port).Wait(ConnectWaitSeconds * 1000))
				{
					Complete(InRequest, FailReply("connect"));
					return;
				}
				NetworkStream stream = client.GetStream();
				byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
				stream.Write(bytes, 0, bytes.Length);
				stream.Flush();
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
				StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
				replyLine = reader.ReadLine();
			}
			catch(Exception)
			{
				replyLine = null;
			}
			if(replyLine == null)
			{
				// No reply: no callback.
				return;
			}
			
			Dictionary<string,object> reply = null;
			try
			{
				using(JsonDocument document = JsonDocument.Parse(replyLine))
				{
					Dictionary<string,object> whole = ToPlain(document.RootElement) as Dictionary<string,object>;
					if(whole != null && whole.ContainsKey(NTrans.DATA))
					{
						reply = whole[NTrans.DATA] as Dictionary<string,object>;
					}
				}
			}
			catch(Exception)
			{
				reply = null;
			}
			Complete(InRequest, reply != null ? reply : FailReply("reply"));
		}
	}
	
	private void Complete(Request InRequest, Dictionary<string,object> InReply)
	{
		InRequest.m_reply = InReply;
		lock(m_lock)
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
	/// "host:port" or "host"; the port defaults to DEFAULT_PORT.
	/// </summary>
	private static bool ParseAddress(string InAddress, out string OutHost, out int OutPort)
	{
		OutHost = InAddress;
		OutPort = DEFAULT_PORT;
		int colon = InAddress.LastIndexOf(':');
		if(colon >= 0)
		{
			OutHost = InAddress.Substring(0, colon);
			if(!int.TryParse(InAddress.Substring(colon + 1), out OutPort) || OutPort <= 0 || OutPort > 65535)
			{
				return false;
			}
		}
		return OutHost.Length > 0;
	}
	
	/// <summary>
	/// JSON to the plain values the callers cast: objects to Dictionary&lt;string,object&gt;,
	/// arrays to List&lt;object&gt;, whole numbers to long, other numbers to double, true/false to
	/// bool, null to null.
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
