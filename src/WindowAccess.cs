/// <summary>
/// Who keeps a shared building window in multiplayer: the first player to claim it, or the last.
/// </summary>
public enum WindowAccess
{
    First,
    Last
}
