using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using UnityEngine;

/// <summary>
/// Queues events as '|'-joined strings, sends them in batches when online, otherwise writes them to
/// the cache file for a later send.
/// </summary>
public class AnalyticsControl : FENSANORMonoSingleton<AnalyticsControl> {

    [NonSerialized] public long _playerIdentifier = 0;
    public bool DEBUG_LOGS = false;

    /// <summary>
    /// Static, so Init runs once per process even if called again; TrackEvent drops events until
    /// then.
    /// </summary>
    private static bool _initialized;

    private string url;
	private int port;

	/// <summary>
	/// Entries per batch; each batch goes out on its own socket.
	/// </summary>
	public int batchSize = 50;
	public string cacheRelativeFilePath = "Analytics";
	private string _fullFilePath;

	private string devUrl = "203.0.113.43";
	private string prodUrl = "analytics.example";

	private int devPort = 5075;
	private int prodPort = 5075;
    
    private List<string> _analyticList = new List<string>();

	public long PlayerIdentifier {
		get { return _playerIdentifier; }
		set { _playerIdentifier = value; }

	}

	public override void Init() {
		if( !_initialized ) {
			_initialized = true;
			if( Core.DeveloperMode ) {
				url = devUrl;
				port = devPort;
			}
			else {
				url = prodUrl;
				port = prodPort;
			}

			// The ANALYTICS_SERVER setting (host:port, this machine by default) names the server
			// that the batches go to in this build.
			string[] _server = (Environment.GetEnvironmentVariable("ANALYTICS_SERVER") ?? "127.0.0.1:47001").Split(':');
			url = _server[0];
			port = int.Parse(_server[1]);

			_fullFilePath = SaveLoadManager.BasePath + cacheRelativeFilePath;
			// Restores entries that an earlier offline SendData wrote to disk.
			_analyticList = SaveLoadManager.ReadFile( _fullFilePath, true);

			if( DEBUG_LOGS ) {
				Debug.Log("** Analtics: Initialized with " + _analyticList.Count + " entries from save file");
			}

			//dont destory on load
			DontDestroyOnLoad(this);
		}
	}

	public void SetPlayerIdentifier(long playerIdentifier)
	{
	   // Any negative id collapses to -1, the anonymous marker; 0 remains the value before any id
	   // is set.
	   if (playerIdentifier < 0)
	   {
		   playerIdentifier = -1; // Save -1 for anonymous users
	   }

	   _playerIdentifier = playerIdentifier;
	}

	public void SendData() {

		if( Core.AnimalJamManager.InternetConnected ) {

			//combined any data we may have saved out to file
			List<string> fileList = SaveLoadManager.ReadFile(_fullFilePath, true );
			if( fileList.Count > 0 ) {
				_analyticList.AddRange( fileList );
			}

			//check if we have any items to send
			if( _analyticList.Count <= 0 ) {
				if( DEBUG_LOGS ) {
					Debug.Log("** Analytics:: nothing to send");
				}
				return;
			}


			//create a sequence of data all seprated by newline bytes
			int batchCount = 0;
			string batchString = string.Empty;
			foreach( string analyticString in _analyticList ) {

				//replace all the '|' sperators with newline char
				batchString += analyticString.Replace("|", "\n") + "\n";
				batchCount++;

				//send the data to the server
				if( batchCount >= batchSize ) {
					SendBatch( batchString );
					batchString = string.Empty;
					batchCount = 0;
				}
			}

			// Entries leave memory once handed to SendBatch; the asynchronous send reports no
			// outcome, so a failed batch is not queued again.
			_analyticList.Clear();

			//send the last batch
			if( batchCount > 0 ) {
				SendBatch( batchString );
            }
		}
		else {
			if( DEBUG_LOGS ) {
				Debug.Log("** Analytics: No internet so saving to disk");
			}

			//there is no internet connection so need to save out the data until we have a connection
			SaveLoadManager.SaveData( _fullFilePath, _analyticList.ToArray(), false, false);
			// The cache file now holds them; the next online send reads them back from it once.
			_analyticList.Clear();
		}
	}

	private void SendBatch( string batch ) {
		if( DEBUG_LOGS ) {
			Debug.Log("** Analytics: Sending batch to server");
		}

        //send async so it doesn't block any game calls
		AsyncSocket socket = new AsyncSocket(DEBUG_LOGS);
		socket.SendData( url, port, batch );
	}

	public void TrackEvent(string uri, string param) {
		if( ! _initialized ) { return; }

		URIObj uriObj = new URIObj();
		uriObj.init( uri, param );
		_analyticList.Add( uriObj.getURIFormatted() );
	}

	void OnApplicationPause( bool pause ) {
		if( !_initialized ) { return; }

		if(pause) {
			if( DEBUG_LOGS ) {
				Debug.Log("** Analytics: App pausing, so attempting to send data");
			}

			SendData();
		}
	}

	void OnApplicationQuit() {
		if( !_initialized ) { return; }

		if( DEBUG_LOGS ) {
			Debug.Log("** Analytics: App closing, so attempting to send data");
		}

		SendData();
	}

}


public class URIObj
{
	private string _URI;
	private string _param;
	private string _timestampUTCSec;
	
	public void init(string uri, string param) {

		_timestampUTCSec = EpochUtils.getNowUTCSecondsString();
		_URI = cleanURIOrParamString(uri);
		_param = cleanURIOrParamString(param);

		if( AnalyticsControl.instance.DEBUG_LOGS ) {
			Debug.Log("*** URI=" + _URI + " PARAM=" + _param);
		}
	}

	//Same attributes as google analytics
	public string getURIFormatted() {
		// Field order is device id, timestamp, uri, param, player id; the player id is read when
		// formatted, not at init.
		string uriStr = SystemInfo.deviceUniqueIdentifier + "|" + 
						_timestampUTCSec + "|" + 
						_URI + "|" +
						_param + "|" +
						AnalyticsControl.instance.PlayerIdentifier;
		return uriStr;
	}

	//remove characters that would could break the sql upload
	private string cleanURIOrParamString(string uriOrParam) {
		// Null and empty input both become an empty field.
		if( string.IsNullOrEmpty( uriOrParam ) ) {
			return string.Empty;
		}
		uriOrParam = uriOrParam.Replace("'", string.Empty);  //remove single quote
		uriOrParam = uriOrParam.Replace(" ", string.Empty);  //remove spaces
		uriOrParam = uriOrParam.Replace(",", "x" );  //replace commans with an x
		uriOrParam = uriOrParam.Replace(";", "x");  //replace semi colon with an x
		uriOrParam = uriOrParam.Replace("\\", "x");  //replace backslash with an x
		uriOrParam = uriOrParam.Replace("\"", "x");  //replace double quote with an x
		uriOrParam = uriOrParam.Replace("'", "x");  //replace single quote with an x

		return uriOrParam;
	}
}


/**
 * Using asyncronous chained callbacks to avoid situation in which connecting to an
 * unavailable destination causes super long timeouts or any other blocking whatsoever.
 * (i.e. using Socket directly would cause our application to hang for 60-90 seconds
 * of trying to connect and finally timeout).
 * 
 * Also supports dns entries for host address and resolves them automatically.
 * 
 **/
public class AsyncSocket
{
	private bool DEBUG_LOGS = false;
	
	private IPAddress[] addresses;
	private int _port;
	private WaitHandle _addressesSet;
	private TcpClient _tcpClient;
	
	private int _failedConnectionCount;
    private string _dataToSend;

    public AsyncSocket(bool debugLogs) {
        DEBUG_LOGS = debugLogs;
    }

	public void SendData(string hostName, int port, string dataToSend) {
        _dataToSend = dataToSend;
		// A negative port ends the call before any DNS lookup, so nothing is sent.
		if( port < 0 ) {
			if( DEBUG_LOGS ) {
				Debug.LogError("** Analytics: Invalid socket port!");
            }
            return;
		}
		
		_port = port;
		_tcpClient = new TcpClient();
		
		// using AutoResetEvent for synchronization
		_addressesSet = new AutoResetEvent(false);
		
		
		// begin async call to get host addresses
		Dns.BeginGetHostAddresses(hostName, GetHostAddressesCallback, null);
		
	}
	
	private void Connect(){
		// Runs on the DNS callback thread right after Set, so this wait returns at once and resets
		// the event.
		if (_addressesSet != null) {
            ((AutoResetEvent)_addressesSet).WaitOne();
        }
		
		// begin async call to connect to the destination host
		_tcpClient.BeginConnect(addresses,_port, ConnectCallback, null);
	}
	
	
	private void Write(string data) {
		if( DEBUG_LOGS == true )
			Debug.Log("** Analytics: Sending analytics");
		
		
		byte[] bytes = Encoding.UTF8.GetBytes(data);
		
		
		NetworkStream stream = _tcpClient.GetStream();
		
		
		// begin async write operation
		stream.BeginWrite(bytes, 0, bytes.Length, WriteCallback, null);
		
	}
	
	private void WriteCallback(IAsyncResult result) {
		
		NetworkStream stream = _tcpClient.GetStream();
		
		// here we complete BeginWrite operation, but we do not read anything
		stream.EndWrite(result);
		
	}
	
	/// <summary>
	/// On a failed connect the batch is discarded after an optional log.
	/// </summary>
	private void ConnectCallback(IAsyncResult result) {
		
		try {
			// complete connection
			_tcpClient.EndConnect(result);
		
		}
		catch(Exception ex)
		{
			if( DEBUG_LOGS == true)
			Debug.Log("** Analytics: connecting failed. Error: " + ex.Message );
			return;
		}
		
		
		if( DEBUG_LOGS == true)
			Debug.Log("** Analytics: Connect success, send data!");
		
		// connected, now we have everything to send the data to the server
		Write( _dataToSend );
	}
	
	
	
	// called after we have address(addresses) of the destination host
	private void GetHostAddressesCallback(IAsyncResult result){
		addresses = Dns.EndGetHostAddresses(result);
		
		// release lock on connection employing auto-reset type lock 
	    ((AutoResetEvent)_addressesSet).Set();
		
		// start connecting to the host
		Connect();
		
	}
}
