// Stand-in for the game's own server (the account service behind the game's MobileConnect
// client). It is not the real server: a small loopback TCP server that keeps what it is sent.
// Protocol (see the top of src/MobileConnect.cs): one JSON object per line each way,
// request {"c":command,"qId":n,"ts":secs,"d":{fields}}, reply {"c":command,"qId":n,"d":{fields}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// The game server stand-in: accounts from a small text file (GAME_ACCOUNTS names it; default
	/// the sample GameServer/accounts.txt next to this assembly), login with password check, best
	/// scores per account, game mode and period (weekly, all-time), the global and buddy boards
	/// built from them, a daily gem allowance per account, Joey flags per account and per device
	/// with a wait between two transfers from one device, and the metrics sessions it receives
	/// (kept in memory and appended to a file). Listens on 127.0.0.1 only; each connection is
	/// served on its own background thread; all state is under one lock.
	///
	/// Accounts file: one account a line, fields split by spaces or tabs, '#' starts a comment:
	///   name password user-id gem-allowance-per-day joey(0/1) buddies(comma-separated names or -)
	/// </summary>
	public class AccountServer : LineServer
	{
		#region Types
		private class Account
		{
			public string											m_name;
			public string											m_password;
			public long												m_userId;
			public int												m_gemAllowance;
			public bool												m_hasJoey;
			public List<string>										m_buddies = new List<string>();
			/// <summary>
			/// The UTC day that m_gemsTaken counts for; the allowance starts again each day.
			/// </summary>
			public DateTime											m_gemDay;
			public int												m_gemsTaken;
			/// <summary>
			/// Every gem taken over the account's life (what the account site would hold).
			/// </summary>
			public long												m_gemsReceived;
		}
		
		private class Score
		{
			public long												m_userId;
			public long												m_score;
			public Dictionary<string,object>						m_meta;
			public DateTime											m_time;
		}
		#endregion
		
		public const int											DEFAULT_PORT = 47000;
		
		/// <summary>
		/// Rows in a global leaderboard reply (the results screen shows 10).
		/// </summary>
		public const int											BOARD_SIZE = 10;
		
		/// <summary>
		/// Seconds a device must wait after sending a Joey before it can send another.
		/// </summary>
		public int													JoeyWaitSeconds = 24 * 60 * 60;
		
		/// <summary>
		/// Added to the server clock; lets a test move the server's time on (gem days, Joey wait,
		/// weeks).
		/// </summary>
		public TimeSpan												ClockOffset = TimeSpan.Zero;
		
		private List<Account>										m_accounts = new List<Account>();
		private Dictionary<string,Account>							m_tokens = new Dictionary<string, Account>();
		/// <summary>
		/// Board key (mode + period key) to the best score of each user on it.
		/// </summary>
		private Dictionary<string,Dictionary<long,Score>>			m_boards = new Dictionary<string, Dictionary<long, Score>>();
		/// <summary>
		/// Device id to the time of its last Joey transfer.
		/// </summary>
		private Dictionary<string,DateTime>							m_devices = new Dictionary<string, DateTime>();
		private List<string>										m_metrics = new List<string>();
		private string												m_metricsFile;
		
		#region Properties
		public string AccountsFile { get; private set; }
		
		/// <summary>
		/// The metrics sessions received so far, one JSON line each, oldest first.
		/// </summary>
		public List<string> Metrics
		{
			get
			{
				lock(m_lock)
				{
					return new List<string>(m_metrics);
				}
			}
		}
		
		/// <summary>
		/// The accounts file that Start uses when given none: the setting GAME_ACCOUNTS, else the
		/// sample shipped next to this assembly.
		/// </summary>
		public static string DefaultAccountsFile
		{
			get
			{
				string file = Environment.GetEnvironmentVariable("GAME_ACCOUNTS");
				if(string.IsNullOrEmpty(file))
				{
					file = Path.Combine(AppContext.BaseDirectory, "GameServer", "accounts.txt");
				}
				return file;
			}
		}
		#endregion
		
		#region Start Stop
		/// <summary>
		/// InAddress is "host:port" or "port" (the host part is ignored: it always listens on
		/// 127.0.0.1). InAccountsFile null means DefaultAccountsFile. InMetricsFile null means
		/// "server_metrics.txt" in the save folder.
		/// </summary>
		public void Start(string InAddress, string InAccountsFile = null, string InMetricsFile = null)
		{
			int port = DEFAULT_PORT;
			if(!string.IsNullOrEmpty(InAddress))
			{
				string portText = InAddress.Substring(InAddress.LastIndexOf(':') + 1);
				if(!int.TryParse(portText, out port))
				{
					throw new FormatException("Game server address needs a port: " + InAddress);
				}
			}
			Start(port, InAccountsFile, InMetricsFile);
		}
		
		/// <summary>
		/// Loads the accounts and starts listening on 127.0.0.1:InPort (0 picks a free port, see
		/// Port). Throws if the accounts file is missing or malformed or the port is taken.
		/// </summary>
		public void Start(int InPort, string InAccountsFile = null, string InMetricsFile = null)
		{
			if(m_running)
			{
				throw new InvalidOperationException("The game server is already running");
			}
			AccountsFile = InAccountsFile != null ? InAccountsFile : DefaultAccountsFile;
			List<Account> accounts = LoadAccounts(AccountsFile);
			
			m_metricsFile = InMetricsFile != null ? InMetricsFile : Path.Combine(UnityEngine.Application.persistentDataPath, "server_metrics.txt");
			
			lock(m_lock)
			{
				m_accounts = accounts;
				m_tokens.Clear();
				m_boards.Clear();
				m_devices.Clear();
				m_metrics.Clear();
			}
			
			Listen(InPort);
		}
		
		private static List<Account> LoadAccounts(string InFile)
		{
			List<Account> accounts = new List<Account>();
			string[] lines = File.ReadAllLines(InFile);
			for(int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				int hash = line.IndexOf('#');
				if(hash >= 0)
				{
					line = line.Substring(0, hash);
				}
				string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if(parts.Length == 0)
				{
					continue;
				}
				Account account = new Account();
				if(parts.Length < 5
					|| !long.TryParse(parts[2], out account.m_userId)
					|| !int.TryParse(parts[3], out account.m_gemAllowance))
				{
					throw new FormatException(InFile + ":" + (i + 1) + ": expected name password user-id gem-allowance joey [buddies]");
				}
				account.m_name = parts[0];
				account.m_password = parts[1];
				account.m_hasJoey = parts[4] == "1";
				if(parts.Length > 5 && parts[5] != "-")
				{
					account.m_buddies.AddRange(parts[5].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
				}
				accounts.Add(account);
			}
			return accounts;
		}
		#endregion
		
		#region Connections
		protected override string OnLine(string InLine)
		{
			return InLine.Trim().Length == 0 ? null : HandleLine(InLine);
		}
		
		/// <summary>
		/// One request line to one reply line. A line that is not a request gets a failure reply.
		/// </summary>
		public string HandleLine(string InLine)
		{
			string command = string.Empty;
			object queryId = null;
			Dictionary<string,object> fields = null;
			try
			{
				using(JsonDocument document = JsonDocument.Parse(InLine))
				{
					Dictionary<string,object> request = ToPlain(document.RootElement) as Dictionary<string,object>;
					if(request != null)
					{
						command = Text(request, "c");
						request.TryGetValue("qId", out queryId);
						fields = request.ContainsKey("d") ? request["d"] as Dictionary<string,object> : null;
					}
				}
			}
			catch(JsonException)
			{
			}
			
			Dictionary<string,object> reply;
			if(fields == null)
			{
				reply = Fail("request");
			}
			else
			{
				lock(m_lock)
				{
					reply = Handle(command, fields);
				}
			}
			
			Dictionary<string,object> message = new Dictionary<string, object>();
			message["c"] = command;
			message["qId"] = queryId;
			message["d"] = reply;
			return JsonSerializer.Serialize(message);
		}
		#endregion
		
		#region Commands
		private DateTime Now
		{
			get
			{
				return DateTime.UtcNow + ClockOffset;
			}
		}
		
		/// <summary>
		/// Runs under m_lock.
		/// </summary>
		private Dictionary<string,object> Handle(string InCommand, Dictionary<string,object> InFields)
		{
			if(InCommand == "ajAu")
			{
				return Authenticate(InFields);
			}
			if(InCommand == "me")
			{
				return KeepMetrics(InFields);
			}
			
			Account account = null;
			string token = Text(InFields, "ajAuTk");
			if(token.Length == 0 || !m_tokens.TryGetValue(token, out account))
			{
				Dictionary<string,object> refused = Fail("token");
				refused["sEr"] = true;
				return refused;
			}
			
			switch(InCommand)
			{
				case "ajGb":
					return Buddies(account, InFields);
				case "ajGlb":
					return Leaderboard(account, InFields);
				case "ajHs":
					return SetHighScore(account, InFields);
				case "ajGm":
					return GrantGems(account, InFields);
				case "ajGju":
					return JoeyStatus(account, InFields);
				case "ajJo":
					return GrantJoey(account, InFields);
			}
			return Fail("command");
		}
		
		/// <summary>
		/// Name (any case) and password (exact) must match an account; the reply gives its user id
		/// and a token for the later requests.
		/// </summary>
		private Dictionary<string,object> Authenticate(Dictionary<string,object> InFields)
		{
			string name = Text(InFields, "ajUsr");
			string password = Text(InFields, "ajPss");
			Account account = FindAccount(name);
			if(account == null || account.m_password != password)
			{
				return Fail("login");
			}
			string token = Guid.NewGuid().ToString("N");
			m_tokens[token] = account;
			
			Dictionary<string,object> reply = Success();
			reply["ajUid"] = account.m_userId;
			reply["ajAuTk"] = token;
			reply["ajUsr"] = account.m_name;
			return reply;
		}
		
		/// <summary>
		/// Keeps the run on the weekly and the all-time board of its mode when it beats the
		/// account's best there.
		/// </summary>
		private Dictionary<string,object> SetHighScore(Account InAccount, Dictionary<string,object> InFields)
		{
			string mode = Text(InFields, "gm");
			long score;
			if(mode.Length == 0 || !InFields.ContainsKey("ajHs") || !long.TryParse(Convert.ToString(InFields["ajHs"]), out score) || score < 0)
			{
				return Fail("score");
			}
			Dictionary<string,object> meta = new Dictionary<string, object>();
			if(InFields.ContainsKey("ajHsMd") && InFields["ajHsMd"] is Dictionary<string,object>)
			{
				foreach(KeyValuePair<string,object> pair in (Dictionary<string,object>)InFields["ajHsMd"])
				{
					long value;
					if(long.TryParse(Convert.ToString(pair.Value), out value))
					{
						meta[pair.Key] = value;
					}
				}
			}
			
			Keep(BoardKey(mode, "ldeW"), InAccount, score, meta);
			Keep(BoardKey(mode, "ldeF"), InAccount, score, meta);
			
			List<Score> allTime = Ranked(BoardKey(mode, "ldeF"));
			Dictionary<string,object> reply = Success();
			reply["ajHs"] = allTime[RankOf(allTime, InAccount.m_userId) - 1].m_score;
			reply["ajMyR"] = RankOf(allTime, InAccount.m_userId);
			return reply;
		}
		
		private void Keep(string InBoard, Account InAccount, long InScore, Dictionary<string,object> InMeta)
		{
			Dictionary<long,Score> board;
			if(!m_boards.TryGetValue(InBoard, out board))
			{
				board = new Dictionary<long, Score>();
				m_boards[InBoard] = board;
			}
			Score best;
			if(board.TryGetValue(InAccount.m_userId, out best) && best.m_score >= InScore)
			{
				return;
			}
			Score score = new Score();
			score.m_userId = InAccount.m_userId;
			score.m_score = InScore;
			score.m_meta = InMeta;
			score.m_time = Now;
			board[InAccount.m_userId] = score;
		}
		
		/// <summary>
		/// The top BOARD_SIZE bests of the board, best first, and the caller's rank on it.
		/// </summary>
		private Dictionary<string,object> Leaderboard(Account InAccount, Dictionary<string,object> InFields)
		{
			string key = BoardKey(Text(InFields, "gm"), Text(InFields, "lde"));
			if(key == null)
			{
				return Fail("board");
			}
			List<Score> ranked = Ranked(key);
			List<object> rows = new List<object>();
			for(int i = 0; i < ranked.Count && i < BOARD_SIZE; i++)
			{
				Dictionary<string,object> row = Row(ranked[i]);
				row["ajUsr"] = FindAccount(ranked[i].m_userId).m_name;
				rows.Add(row);
			}
			Dictionary<string,object> reply = Success();
			reply["ajLb"] = rows;
			reply["ajMyR"] = RankOf(ranked, InAccount.m_userId);
			return reply;
		}
		
		/// <summary>
		/// The bests of the caller and of the buddies the accounts file lists for it, best first;
		/// accounts without a score on the board are left out.
		/// </summary>
		private Dictionary<string,object> Buddies(Account InAccount, Dictionary<string,object> InFields)
		{
			string key = BoardKey(Text(InFields, "gm"), Text(InFields, "lde"));
			if(key == null)
			{
				return Fail("board");
			}
			List<long> members = new List<long>();
			members.Add(InAccount.m_userId);
			foreach(string name in InAccount.m_buddies)
			{
				Account buddy = FindAccount(name);
				if(buddy != null && !members.Contains(buddy.m_userId))
				{
					members.Add(buddy.m_userId);
				}
			}
			List<object> rows = new List<object>();
			foreach(Score score in Ranked(key))
			{
				if(members.Contains(score.m_userId))
				{
					Dictionary<string,object> row = Row(score);
					row["ajBn"] = FindAccount(score.m_userId).m_name;
					row["ajBuId"] = score.m_userId;
					rows.Add(row);
				}
			}
			Dictionary<string,object> reply = Success();
			reply["ajBl"] = rows;
			return reply;
		}
		
		/// <summary>
		/// Takes as many of the offered gems as today's allowance still allows. Refused with
		/// "tdG" 0 and the seconds until the allowance resets (next UTC midnight) once it is used
		/// up.
		/// </summary>
		private Dictionary<string,object> GrantGems(Account InAccount, Dictionary<string,object> InFields)
		{
			long offered;
			if(!InFields.ContainsKey("ajgA") || !long.TryParse(Convert.ToString(InFields["ajgA"]), out offered) || offered <= 0)
			{
				return Fail("amount");
			}
			DateTime now = Now;
			if(InAccount.m_gemDay != now.Date)
			{
				InAccount.m_gemDay = now.Date;
				InAccount.m_gemsTaken = 0;
			}
			int left = Math.Max(0, InAccount.m_gemAllowance - InAccount.m_gemsTaken);
			long resetSeconds = (long)Math.Ceiling((now.Date.AddDays(1) - now).TotalSeconds);
			if(left == 0)
			{
				Dictionary<string,object> refused = Fail("allowance");
				refused["tdG"] = 0;
				refused["trG"] = 0;
				refused["tlS"] = resetSeconds;
				return refused;
			}
			int taken = (int)Math.Min(offered, (long)left);
			InAccount.m_gemsTaken += taken;
			InAccount.m_gemsReceived += taken;
			
			Dictionary<string,object> reply = Success();
			reply["tdG"] = taken;
			reply["trG"] = left - taken;
			reply["tlS"] = resetSeconds;
			return reply;
		}
		
		/// <summary>
		/// "ajUJU": the account has a Joey; "ajJU": this device has sent one; "tlS": seconds this
		/// device must still wait before sending another (0 when it may).
		/// </summary>
		private Dictionary<string,object> JoeyStatus(Account InAccount, Dictionary<string,object> InFields)
		{
			string device = Text(InFields, "ajDev");
			Dictionary<string,object> reply = Success();
			reply["ajUJU"] = InAccount.m_hasJoey;
			reply["ajJU"] = m_devices.ContainsKey(device);
			reply["tlS"] = DeviceWait(device);
			return reply;
		}
		
		/// <summary>
		/// Gives the account a Joey from this device. Refused when the account already has one, and
		/// with "tlS" while the device is still waiting after its last transfer.
		/// </summary>
		private Dictionary<string,object> GrantJoey(Account InAccount, Dictionary<string,object> InFields)
		{
			string device = Text(InFields, "ajDev");
			if(device.Length == 0)
			{
				return Fail("device");
			}
			if(InAccount.m_hasJoey)
			{
				Dictionary<string,object> had = Fail("account");
				had["ajUJU"] = true;
				return had;
			}
			long wait = DeviceWait(device);
			if(wait > 0)
			{
				Dictionary<string,object> refused = Fail("wait");
				refused["tlS"] = wait;
				return refused;
			}
			InAccount.m_hasJoey = true;
			m_devices[device] = Now;
			
			Dictionary<string,object> reply = Success();
			reply["ajJU"] = true;
			reply["ajUJU"] = true;
			return reply;
		}
		
		private long DeviceWait(string InDevice)
		{
			DateTime last;
			if(!m_devices.TryGetValue(InDevice, out last))
			{
				return 0;
			}
			double left = (last.AddSeconds(JoeyWaitSeconds) - Now).TotalSeconds;
			return left > 0 ? (long)Math.Ceiling(left) : 0;
		}
		
		/// <summary>
		/// Keeps each session of the batch ("meB": a list of sessions, an object with the list under
		/// "meS", or one session) as one JSON line, in memory and appended to the metrics file.
		/// Needs no login.
		/// </summary>
		private Dictionary<string,object> KeepMetrics(Dictionary<string,object> InFields)
		{
			if(!InFields.ContainsKey("meB"))
			{
				return Fail("batch");
			}
			// The batch is a list of sessions, or an object holding them under "meS", or one session.
			object batch = InFields["meB"];
			Dictionary<string,object> holder = batch as Dictionary<string,object>;
			if(holder != null && holder.ContainsKey("meS"))
			{
				batch = holder["meS"];
			}
			List<object> sessions = batch as List<object>;
			if(sessions == null)
			{
				sessions = new List<object>();
				sessions.Add(batch);
			}
			long userId = 0;
			if(InFields.ContainsKey("ajAuTk") && m_tokens.ContainsKey(Text(InFields, "ajAuTk")))
			{
				userId = m_tokens[Text(InFields, "ajAuTk")].m_userId;
			}
			List<string> lines = new List<string>();
			foreach(object session in sessions)
			{
				Dictionary<string,object> entry = new Dictionary<string, object>();
				entry["ts"] = new DateTimeOffset(Now).ToUnixTimeSeconds();
				entry["ajUid"] = userId;
				entry["ajDev"] = Text(InFields, "ajDev");
				entry["meS"] = session;
				lines.Add(JsonSerializer.Serialize(entry));
			}
			m_metrics.AddRange(lines);
			try
			{
				string folder = Path.GetDirectoryName(Path.GetFullPath(m_metricsFile));
				Directory.CreateDirectory(folder);
				File.AppendAllLines(m_metricsFile, lines);
			}
			catch(IOException)
			{
			}
			
			Dictionary<string,object> reply = Success();
			reply["meS"] = lines.Count;
			return reply;
		}
		#endregion
		
		#region Helpers
		/// <summary>
		/// "mode|F" for all-time, "mode|W&lt;monday&gt;" for the current week (weeks start on
		/// Monday 00:00 UTC, server clock); null for an unknown period or an empty mode.
		/// </summary>
		private string BoardKey(string InMode, string InPeriod)
		{
			if(InMode.Length == 0)
			{
				return null;
			}
			if(InPeriod == "ldeF")
			{
				return InMode + "|F";
			}
			if(InPeriod == "ldeW")
			{
				DateTime day = Now.Date;
				DateTime monday = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
				return InMode + "|W" + monday.ToString("yyyy-MM-dd");
			}
			return null;
		}
		
		/// <summary>
		/// The board's bests, highest first; equal scores in the order they were made.
		/// </summary>
		private List<Score> Ranked(string InBoard)
		{
			List<Score> ranked = new List<Score>();
			Dictionary<long,Score> board;
			if(InBoard != null && m_boards.TryGetValue(InBoard, out board))
			{
				ranked.AddRange(board.Values);
			}
			ranked.Sort(delegate(Score InA, Score InB)
			{
				int order = InB.m_score.CompareTo(InA.m_score);
				return order != 0 ? order : InA.m_time.CompareTo(InB.m_time);
			});
			return ranked;
		}
		
		/// <summary>
		/// 1-based; 0 when the user has no score on the board.
		/// </summary>
		private static int RankOf(List<Score> InRanked, long InUserId)
		{
			for(int i = 0; i < InRanked.Count; i++)
			{
				if(InRanked[i].m_userId == InUserId)
				{
					return i + 1;
				}
			}
			return 0;
		}
		
		private static Dictionary<string,object> Row(Score InScore)
		{
			Dictionary<string,object> row = new Dictionary<string, object>();
			row["ajHs"] = InScore.m_score;
			row["ajHsMd"] = new Dictionary<string,object>(InScore.m_meta);
			return row;
		}
		
		private Account FindAccount(string InName)
		{
			foreach(Account account in m_accounts)
			{
				if(string.Equals(account.m_name, InName, StringComparison.OrdinalIgnoreCase))
				{
					return account;
				}
			}
			return null;
		}
		
		private Account FindAccount(long InUserId)
		{
			foreach(Account account in m_accounts)
			{
				if(account.m_userId == InUserId)
				{
					return account;
				}
			}
			return null;
		}
		
		private static Dictionary<string,object> Success()
		{
			Dictionary<string,object> reply = new Dictionary<string, object>();
			reply["s"] = true;
			return reply;
		}
		
		private static Dictionary<string,object> Fail(string InReason)
		{
			Dictionary<string,object> reply = new Dictionary<string, object>();
			reply["s"] = false;
			reply["fR"] = InReason;
			return reply;
		}
		
		private static string Text(Dictionary<string,object> InFields, string InKey)
		{
			object value;
			if(InFields.TryGetValue(InKey, out value) && value != null)
			{
				return Convert.ToString(value);
			}
			return string.Empty;
		}
		
		/// <summary>
		/// JSON to plain values: objects to Dictionary&lt;string,object&gt;, arrays to
		/// List&lt;object&gt;, whole numbers to long, other numbers to double.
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
}
