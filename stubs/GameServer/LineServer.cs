// Stand-in plumbing shared by the game server and the analytics server stand-ins: a loopback TCP
// server that reads text lines from each connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Listens on 127.0.0.1 and serves each connection on its own background thread: the lines that
	/// arrive together go to OnLines, and each reply is written back as a line. A connection quiet
	/// for IdleSeconds is closed.
	/// </summary>
	public abstract class LineServer
	{
		public int													IdleSeconds = 60;

		private TcpListener											m_listener;
		private Thread												m_acceptThread;
		protected volatile bool										m_running;
		private List<TcpClient>										m_clients = new List<TcpClient>();
		protected object											m_lock = new object();

		#region Properties
		/// <summary>
		/// The port listened on (the real one when Start was given 0).
		/// </summary>
		public int Port { get; private set; }
		#endregion

		#region Start Stop
		/// <summary>
		/// Starts listening on 127.0.0.1:InPort (0 picks a free port, see Port).
		/// </summary>
		protected void Listen(int InPort)
		{
			m_listener = new TcpListener(IPAddress.Loopback, InPort);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			m_running = true;
			m_acceptThread = new Thread(AcceptLoop);
			m_acceptThread.IsBackground = true;
			m_acceptThread.Name = GetType().Name + " accept";
			m_acceptThread.Start();
		}

		/// <summary>
		/// Stops listening and closes every open connection. What it holds stays readable.
		/// </summary>
		public void Stop()
		{
			if(!m_running)
			{
				return;
			}
			m_running = false;
			m_listener.Stop();
			lock(m_lock)
			{
				foreach(TcpClient client in m_clients)
				{
					client.Close();
				}
				m_clients.Clear();
			}
			m_acceptThread.Join(2000);
		}
		#endregion

		#region Connections
		/// <summary>
		/// One line received (called on the connection's thread); returns the reply line or null.
		/// </summary>
		protected virtual string OnLine(string InLine)
		{
			return null;
		}

		/// <summary>
		/// The lines that arrived together on one connection; returns the reply lines (by default
		/// OnLine's reply to each).
		/// </summary>
		protected virtual List<string> OnLines(List<string> InLines)
		{
			List<string> replies = new List<string>();
			foreach(string line in InLines)
			{
				string reply = OnLine(line);
				if(reply != null)
				{
					replies.Add(reply);
				}
			}
			return replies;
		}

		private void AcceptLoop()
		{
			while(m_running)
			{
				TcpClient client;
				try
				{
					client = m_listener.AcceptTcpClient();
				}
				catch(Exception)
				{
					break;
				}
				lock(m_lock)
				{
					m_clients.Add(client);
				}
				Thread thread = new Thread(delegate() { Serve(client); });
				thread.IsBackground = true;
				thread.Start();
			}
		}

		private void Serve(TcpClient InClient)
		{
			try
			{
				InClient.ReceiveTimeout = IdleSeconds * 1000;
				NetworkStream stream = InClient.GetStream();
				Decoder decoder = new UTF8Encoding(false).GetDecoder();
				byte[] bytes = new byte[8192];
				char[] chars = new char[8192];
				StringBuilder text = new StringBuilder();
				List<string> lines = new List<string>();
				while(m_running)
				{
					int read = stream.Read(bytes, 0, bytes.Length);
					if(read == 0)
					{
						break;
					}
					text.Append(chars, 0, decoder.GetChars(bytes, 0, read, chars, 0));
					string received = text.ToString();
					int end = received.LastIndexOf('\n');
					if(end >= 0)
					{
						foreach(string line in received.Substring(0, end).Split('\n'))
						{
							lines.Add(line.TrimEnd('\r'));
						}
						text.Remove(0, end + 1);
					}
					// What was sent together (ending with a whole line) is handled together.
					if(lines.Count == 0 || text.Length > 0 || stream.DataAvailable)
					{
						continue;
					}
					foreach(string reply in OnLines(lines))
					{
						byte[] replyBytes = Encoding.UTF8.GetBytes(reply + "\n");
						stream.Write(replyBytes, 0, replyBytes.Length);
					}
					lines.Clear();
				}
			}
			catch(Exception)
			{
			}
			finally
			{
				lock(m_lock)
				{
					m_clients.Remove(InClient);
				}
				InClient.Close();
			}
		}
		#endregion
	}
}
