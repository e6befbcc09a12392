/// <summary>
/// Saved and synced as an int. Default marks a terminal with nothing to restore; Off and Sleep name
/// the same state, before the terminal is switched on.
/// </summary>
public enum TerminalState
{
    Default,
    Active,
    NonActive,
    Error,
    Broken,
    Used,
    Off,
    Sleep = Off
}
