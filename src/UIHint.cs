/// <summary>
/// Hint attached to a HUD element.
/// </summary>
public class UIHint
{
}
