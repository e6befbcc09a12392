using System;
using System.Net;
using UnityEngine;
using UnityEngine.Networking.Match;

public partial class MultiplayerManager
{
    /// <summary>
    /// The matchmaker and the NAT facilitator answer shortly after Awake; until then a create or
    /// join waits for them (waitMMforCreate, waitMMWithoutSteam, waitMM).
    /// </summary>
    bool MatchMakerReady
    {
        get { return matchMaker && natHelper && (natHelper.isConnectedToFacilitator || natHelper.hasFailedToConnectToFacilitator); }
    }

    /// <summary>
    /// Hosts a game: the match is made on the matchmaker, and OnMatchCreate then starts the host,
    /// opens the Steam lobby with these settings and answers createDelegate.
    /// </summary>
    public void CreateGame(string roomName, string password, ResponseDelegate createDelegate, int gameMode, bool friendlyFire)
    {
        if (!MatchMakerReady)
        {
            StartCoroutine(waitMMforCreate(roomName, password, createDelegate, gameMode, friendlyFire));
            return;
        }
        this.roomName = roomName;
        this.friendlyFire = friendlyFire;
        lastPass = password ?? string.Empty;
        GM = gameMode;
        m_OnMatchCreateDelegate = createDelegate;
        Profile.SetGameMode((GameMode)gameMode);

        steamLobbyRN = roomName;
        steamLobbyPass = lastPass;
        steamLobbyIsPass = lastPass.Length > 0 ? 1 : 0;
        steamLobbyFriendlyFire = friendlyFire ? 1 : 0;
        steamLobbyGM = gameMode;
        steamLobbyPing = getCurrentServerPing();
        steamLobbyVersion = version;
        steamLobbyRegion = CheckLobbyRegion();

        matchMaker.CreateMatch(roomName, 8, true, lastPass, externalIP, hostInternalIP, 0, 0, OnMatchCreate);
    }

    /// <summary>
    /// Joins a match found on the matchmaker; OnMatchJoined starts the client.
    /// </summary>
    public void JoinGame(MatchInfoSnapshot desc, string password, ResponseDelegate joinedDelegate)
    {
        if (!MatchMakerReady)
        {
            StartCoroutine(waitMMWithoutSteam(desc, password, joinedDelegate));
            return;
        }
        isHost = false;
        lastPass = password ?? string.Empty;
        m_OnMatchJoinedDelegate = joinedDelegate;
        matchMaker.JoinMatch(desc.networkId, lastPass, externalIP, hostInternalIP, 0, 0, OnMatchJoined);
    }

    /// <summary>
    /// Connects straight to the host a Steam lobby names; OnClientConnect answers joinedDelegate, a
    /// failed connection ends in OnClientDisconnect.
    /// </summary>
    public void JoinGame(ConnInfo info, ResponseDelegate joinedDelegate)
    {
        if (!MatchMakerReady)
        {
            StartCoroutine(waitMM(info, joinedDelegate));
            return;
        }
        isHost = false;
        roomName = info.roomName;
        lastPass = info.password ?? string.Empty;
        m_OnMatchJoinedDelegate = joinedDelegate;
        networkAddress = string.IsNullOrEmpty(info.EXIP) ? info.INIP : info.EXIP;
        StartClient();
    }

    /// <summary>
    /// A single-player game is hosted too, alone: no match and no Steam lobby. The host starts at
    /// once and loads the world, as OnMatchCreate and LaunchGame do for a multiplayer host; the start
    /// tile is picked as World picks it without a manager.
    /// </summary>
    public void CreateSingleGame()
    {
        World.startIndex = Save.current != null ? Save.current.startTileIndex != -1 ? Save.current.startTileIndex : 0 : UnityEngine.Random.Range(0, WorldData.instance.startTiles.Length);
        StartHost();
        LaunchGame();
    }

    public override void OnStartHost()
    {
        base.OnStartHost();
        isHost = true;
    }

    /// <summary>
    /// Without a network the matchmaker hosts cannot be resolved; the region then counts as pinged
    /// with no answer (ping -1).
    /// </summary>
    IPAddress[] ResolveHost(string host, MMRegion region)
    {
        IPAddress[] addresses;
        try
        {
            addresses = Dns.GetHostAddresses(host);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Can't resolve " + host + ": " + e.Message);
            addresses = new IPAddress[0];
        }
        if (addresses.Length == 0)
        {
            switch (region)
            {
                case MMRegion.EU:
                    isEuPing = true;
                    break;
                case MMRegion.US:
                    isUsPing = true;
                    break;
                case MMRegion.AP:
                    isApPing = true;
                    break;
                default:
                    isAuPing = true;
                    break;
            }
        }
        return addresses;
    }
}
