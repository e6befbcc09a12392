/// <summary>
/// Value type of address strings, a ulong Guid, and password, match and room strings.
/// </summary>
public struct ConnInfo
{
	public string EXIP;

	public string INIP;

	public ulong Guid;

	public string INIPv6;

	public string password;

	public string matchID;

	public string roomName;
}
