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
	/// Listens on 127.0.0.1 and serves each connection on its own background thread: every line
	/// goes to OnLine, and what OnLine returns (unless null) is written back as a line. A connection
	/// quiet for IdleSeconds is closed.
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
		protected abstract string OnLine(string InLine);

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
				StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
				while(m_running)
				{
					string line = reader.ReadLine();
					if(line == null)
					{
						break;
					}
					string reply = OnLine(line);
					if(reply != null)
					{
						byte[] bytes = Encoding.UTF8.GetBytes(reply + "\n");
						stream.Write(bytes, 0, bytes.Length);
					}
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
