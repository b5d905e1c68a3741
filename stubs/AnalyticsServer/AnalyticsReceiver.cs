// Stand-in for the analytics server that AnalyticsControl's AsyncSocket sends its batches to: a
// raw TCP port that takes newline-separated text and keeps it. The client writes and never closes
// or reads, so each line is kept as soon as it arrives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AnalyticsServer
{
	/// <summary>
	/// Accepts TCP connections on 127.0.0.1 and appends every line it receives to a file (by
	/// default "analytics_received.txt" in the save folder) and to Lines. A connection quiet for
	/// IdleSeconds is closed.
	/// </summary>
	public class AnalyticsReceiver
	{
		public const int											DEFAULT_PORT = 47001;
		
		public int													IdleSeconds = 60;
		
		private TcpListener											m_listener;
		private Thread												m_acceptThread;
		private volatile bool										m_running;
		private List<TcpClient>										m_clients = new List<TcpClient>();
		private List<string>										m_lines = new List<string>();
		private object												m_lock = new object();
		
		#region Properties
		/// <summary>
		/// The port listened on (the real one when Start was given 0).
		/// </summary>
		public int Port { get; private set; }
		
		public string OutputFile { get; private set; }
		
		public bool Running
		{
			get
			{
				return m_running;
			}
		}
		
		/// <summary>
		/// Every line received so far, in arrival order (per connection).
		/// </summary>
		public List<string> Lines
		{
			get
			{
				lock(m_lock)
				{
					return new List<string>(m_lines);
				}
			}
		}
		#endregion
		
		#region Start Stop
		/// <summary>
		/// InAddress is "host:port" or "port" (the host part is ignored: it always listens on
		/// 127.0.0.1). InOutputFile null means "analytics_received.txt" in the save folder.
		/// </summary>
		public void Start(string InAddress, string InOutputFile = null)
		{
			int port = DEFAULT_PORT;
			if(!string.IsNullOrEmpty(InAddress))
			{
				string portText = InAddress.Substring(InAddress.LastIndexOf(':') + 1);
				if(!int.TryParse(portText, out port))
				{
					throw new FormatException("Analytics server address needs a port: " + InAddress);
				}
			}
			Start(port, InOutputFile);
		}
		
		/// <summary>
		/// Starts listening on 127.0.0.1:InPort (0 picks a free port, see Port).
		/// </summary>
		public void Start(int InPort, string InOutputFile = null)
		{
			if(m_running)
			{
				throw new InvalidOperationException("The analytics server is already running");
			}
			OutputFile = InOutputFile != null ? InOutputFile : Path.Combine(UnityEngine.Application.persistentDataPath, "analytics_received.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(OutputFile)));
			
			m_listener = new TcpListener(IPAddress.Loopback, InPort);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			m_running = true;
			m_acceptThread = new Thread(AcceptLoop);
			m_acceptThread.IsBackground = true;
			m_acceptThread.Name = "AnalyticsServer accept";
			m_acceptThread.Start();
		}
		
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
				Thread thread = new Thread(delegate() { Receive(client); });
				thread.IsBackground = true;
				thread.Start();
			}
		}
		
		/// <summary>
		/// Keeps each complete line as it comes; a last line without its newline is kept when the
		/// client closes.
		/// </summary>
		private void Receive(TcpClient InClient)
		{
			try
			{
				InClient.ReceiveTimeout = IdleSeconds * 1000;
				StreamReader reader = new StreamReader(InClient.GetStream(), new UTF8Encoding(false));
				while(m_running)
				{
					string line = reader.ReadLine();
					if(line == null)
					{
						break;
					}
					Keep(line);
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
		
		private void Keep(string InLine)
		{
			lock(m_lock)
			{
				m_lines.Add(InLine);
				try
				{
					File.AppendAllText(OutputFile, InLine + "\n");
				}
				catch(IOException)
				{
				}
			}
		}
		#endregion
	}
}
