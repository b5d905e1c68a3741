// Stand-in for the achievements service plug-in's GameCirclePopupLocation: where its pop-ups appear.

/// <summary>
/// Screen positions for the service's sign-in and achievement pop-ups.
/// </summary>
public enum GameCirclePopupLocation
{
	TOP_CENTER
}
