/// <summary>
/// Screen of the education scene; the game scene only holds a reference to it.
/// </summary>
public class UI_Education : UI
{
}
