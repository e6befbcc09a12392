/// <summary>
/// Reasons 0 to 2, with None set to 404; the default value is HostQuit.
/// </summary>
public enum MessageBreakType
{
	HostQuit,
	KickedByHost,
	Timeout,
	None = 404
}
