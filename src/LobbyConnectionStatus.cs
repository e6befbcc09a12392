/// <summary>
/// Lobby connection states; Disconnected is 0, so it is the default.
/// </summary>
public enum LobbyConnectionStatus
{
	Disconnected,
	Connecting,
	Connected,
	Error
}
