// Stand-in for the achievements service plug-in's AGSClient: starts the service and shows its overlay.
// There is no service here: Init makes it ready.
using System;
using UnityEngine;

/// <summary>
/// The service client. Init makes it ready at once and raises ServiceReadyEvent; the pop-up
/// location is ignored, and every overlay opening is counted for the host and tests.
/// </summary>
public static class AGSClient
{
	#region Fields
	private static bool s_ready = false;
	private static int s_overlayShownCount = 0;
	#endregion

	#region Events
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;
	#endregion

	#region Properties
	/// <summary>
	/// How many times the overlay has been opened.
	/// </summary>
	public static int OverlayShownCount
	{
		get { return s_overlayShownCount; }
	}
	#endregion

	#region Service
	/// <summary>
	/// Starts the service: it is ready, and ServiceReadyEvent is raised before Init returns.
	/// </summary>
	public static void Init(bool InEnableLogging, bool InProcessCallbacksOnGameThread, bool InShowPopups)
	{
		s_ready = true;
		if (InEnableLogging)
		{
			Debug.Log("AGSClient: service ready");
		}
		if (ServiceReadyEvent != null)
		{
			ServiceReadyEvent();
		}
	}

	public static bool IsServiceReady()
	{
		return s_ready;
	}

	/// <summary>
	/// Stops the service; it is not ready until the next Init. Raises ServiceNotReadyEvent.
	/// </summary>
	public static void Shutdown()
	{
		s_ready = false;
		if (ServiceNotReadyEvent != null)
		{
			ServiceNotReadyEvent("Service shut down");
		}
	}

	public static void SetPopUpLocation(GameCirclePopupLocation InLocation)
	{
	}

	/// <summary>
	/// Opens the service's overlay (recorded); ignored while the service is not ready.
	/// </summary>
	public static void ShowGameCircleOverlay()
	{
		if (!s_ready)
		{
			Debug.LogWarning("AGSClient: overlay asked for while the service is not ready");
			return;
		}
		s_overlayShownCount++;
	}
	#endregion
}
