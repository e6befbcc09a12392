/// <summary>
/// A terminal found by its tile and name, with the state it was switched to.
/// </summary>
public struct PerformData
{
    public Index index;
    public string name;
    public TerminalState state;
    public bool withItem;
}
