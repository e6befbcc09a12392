/*
 * Holds one Steam lobby's data as public fields: a CSteamID identifier, a 64-bit Guid, and every
 * other value as a string.
 */
using System;
using Steamworks;

public class SteamLobbyInfo
{
    public CSteamID Id;
    public string RN;
    public string Pass;
    public string GM;
    public string Ping;
    public string Version;
    public string IsPass;
    public string FriendlyFire;
    public string Region;

    public string EXIP;
    public string INIP;

    public string matchID;
    public UInt64 Guid;

    public string INIPv6;
}
