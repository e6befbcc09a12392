/// <summary>
/// A terminal that other objects switch between two states, e.g. a door opened and closed by its
/// terminals. State and Perform come from Terminal.
/// </summary>
public abstract class ActivatableTerminal : Terminal
{
	protected abstract TerminalState StateOFF { get; }

	protected abstract TerminalState StateON { get; }
}
