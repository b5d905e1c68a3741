// Stand-in for the analytics server that AnalyticsControl's AsyncSocket sends its batches to: a
// raw TCP port that takes newline-separated text and keeps it. The client writes each batch at
// once and never closes or reads, so each batch is kept as it arrives, whole.
using System;
using System.Collections.Generic;
using System.IO;

namespace AnalyticsServer
{
	/// <summary>
	/// Accepts TCP connections on 127.0.0.1 and appends each batch of lines it receives to a file
	/// (by default "analytics_received.txt" in the save folder) and to Lines, batches not mixed. A
	/// connection quiet for IdleSeconds is closed.
	/// </summary>
	public class AnalyticsReceiver : GameServer.LineServer
	{
		public const int											DEFAULT_PORT = 47001;
		
		private List<string>										m_lines = new List<string>();
		
		#region Properties
		public string OutputFile { get; private set; }
		
		/// <summary>
		/// Every line received so far, batch after batch.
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
		/// Starts listening on 127.0.0.1:InPort (0 picks a free port, see Port). InOutputFile null
		/// means "analytics_received.txt" in the save folder.
		/// </summary>
		public void Start(int InPort, string InOutputFile = null)
		{
			if(m_running)
			{
				throw new InvalidOperationException("The analytics server is already running");
			}
			OutputFile = InOutputFile != null ? InOutputFile : Path.Combine(UnityEngine.Application.persistentDataPath, "analytics_received.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(OutputFile)));
			
			Listen(InPort);
		}
		#endregion
		
		#region Connections
		/// <summary>
		/// Keeps the lines a connection sent together (a batch), after what came before them.
		/// </summary>
		protected override List<string> OnLines(List<string> InLines)
		{
			lock(m_lock)
			{
				m_lines.AddRange(InLines);
				try
				{
					File.AppendAllText(OutputFile, string.Join("\n", InLines) + "\n");
				}
				catch(IOException)
				{
				}
			}
			return new List<string>();
		}
		#endregion
	}
}
