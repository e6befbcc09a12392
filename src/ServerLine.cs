using UnityEngine.Networking.Match;

/// <summary>
/// One row of the server browser, read from a Steam lobby (or a matchmaker match, MatchDesc).
/// </summary>
public class ServerLine
{
    public string serverName;
    public string password;
    public string version;
    public int gameMode;
    public int ping;
    public int players;
    public bool isPassword;
    public bool friendlyFire;
    public ConnInfo info;
    public MatchInfoSnapshot MatchDesc;
}
