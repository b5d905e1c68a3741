/// <summary>
/// Splash screen shown while the game starts; the game scene only holds a reference to it.
/// </summary>
public class UI_Splash : UI
{
}
