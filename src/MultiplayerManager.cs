/*
 * Runs the game's networking on a NAT-traversal NetworkManager and pairs it with Steam lobbies so
 * hosts can be found. A host creates a matchmaker match, and on success a public Steam lobby whose
 * data keys carry the host's addresses, GUID and room settings; searching clients add lobby
 * filters, request the list and get the parsed entries through a delegate. After connecting, a
 * client announces its name and IP, the server replies with LobbyInfo, and roster changes go out
 * as broadcasts. Most gameplay messages travel as a client request, a server SendToAll, then
 * receivers dropping echoes whose connId equals their own InfoConnId. Handlers that need the world
 * scene wait in a coroutine until WorldBridge.instance exists, and Awake keeps one static instance
 * by destroying later copies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using System.Collections;
using System.Collections.Generic;
using NATTraversal;
using System.Linq;
using System.Net;
using System;
using System.Text;
using Steamworks;

public partial class MultiplayerManager : NATTraversal.NetworkManager
{
	//cb
	protected Callback<LobbyMatchList_t> m_LobbyMatchList;
	/// <summary>
	/// Steam callbacks are kept in fields so they stay registered after OnEnable creates them.
	/// </summary>
	protected Callback<LobbyChatUpdate_t> m_LobbyChatUpdate;
	protected Callback<LobbyDataUpdate_t> m_LobbyDataUpdate;
	protected Callback<LobbyEnter_t> m_LobbyEnter;
	//cr
	private CallResult<LobbyCreated_t> OnLobbyCreatedResponseCallResult;
	/// <summary>
	/// A call result is bound to one API handle at a time through Set, and each
	/// RequestSteamLobbyList binds it again.
	/// </summary>
	private CallResult<LobbyMatchList_t> OnLobbyMatchListResponseCallResult;
	//pub
	public CSteamID m_Lobby;
	/// <summary>
	/// Rebuilt as a new list on every list response and then passed to steamDelegate.
	/// </summary>
	public List<SteamLobbyInfo> steamLobbiesInfos;
	//filters
	private int steamLobbyGM;
	private int steamLobbyIsPass;
	private int steamLobbyFriendlyFire;
	private int steamLobbyPing;
	private string steamLobbyRN;
	private string steamLobbyPass;
	private string steamLobbyVersion;
	private MMRegion steamLobbyRegion;
	/// <summary>
	/// Every write in this class compares first and raises LobbyConnectionStatusChanged only on a
	/// real transition, so listeners never see the same state twice in a row.
	/// </summary>
	private LobbyConnectionStatus lobbyConnectionStatus;

	/// <summary>
	/// Receives the next lobby list; each request overwrites it, so a response goes to whichever
	/// delegate was stored last.
	/// </summary>
	public SteamResponseDelegate steamDelegate;
	/// <summary>
	/// When it is not string.Empty, the list request filters on RN equal to this name and no region
	/// filters are added.
	/// </summary>
	public string searchByLobbyName;

	/// <summary>
	/// Creates the Steam callbacks and call results; the list and create responses arrive only if
	/// these exist before the request is made.
	/// </summary>
	public void OnEnable()
	{
		m_LobbyChatUpdate = Callback<LobbyChatUpdate_t>.Create(OnChatUpdate);
		m_LobbyDataUpdate = Callback<LobbyDataUpdate_t>.Create(OnLobbyDataUpdate);
		m_LobbyEnter = Callback<LobbyEnter_t>.Create(OnLobbyEnter);
		OnLobbyMatchListResponseCallResult = CallResult<LobbyMatchList_t>.Create(OnLobbyMatchListResponse);
		OnLobbyCreatedResponseCallResult = CallResult<LobbyCreated_t>.Create(OnLobbyCreatedResponse);
	}

	/// <summary>
	/// Steam collects filters added through the AddRequestLobbyList calls until RequestLobbyList
	/// sends them, so SteamFilter has to run before this method for its filters to join the same
	/// query.
	/// </summary>
	public void RequestSteamLobbyList(SteamResponseDelegate steamResponseDelegate)
	{
		steamDelegate = steamResponseDelegate;

		SteamMatchmaking.AddRequestLobbyListFilterSlotsAvailable(0);
		// The worldwide distance filter lifts Steam's default nearby-only distance limit, so
		// region matching rests on the Region data key alone.
		SteamMatchmaking.AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter.k_ELobbyDistanceFilterWorldwide);

		// A name search and the region filter exclude each other; the region filter follows
		// currentRegion, and AUTO adds nothing.
		if (searchByLobbyName == string.Empty)
		{
			FilterLobbies(currentRegion);
		}
		else
		{
			SteamMatchmaking.AddRequestLobbyListStringFilter("RN", searchByLobbyName, ELobbyComparison.k_ELobbyComparisonEqual);
		}

		// The returned handle ties this request to OnLobbyMatchListResponse.
		var handle = SteamMatchmaking.RequestLobbyList();
		OnLobbyMatchListResponseCallResult.Set(handle);
	}

	/// <summary>
	/// Converts UI choices into lobby string filters: 1 and 2 pick a value, and any other number
	/// adds no filter for that key. Game mode is shifted by one, so GameMode 1 matches GM "0" and 2
	/// matches GM "1"; IsPass and FF both map 1 to "1" and 2 to "0".
	/// </summary>
	public void SteamFilter(int GameMode, int IsPass, int FriendlyFire)
	{
		if (GameMode == 1)
		{
			SteamMatchmaking.AddRequestLobbyListStringFilter("GM", "0", ELobbyComparison.k_ELobbyComparisonEqual);
		}
		else if (GameMode == 2)
		{
			SteamMatchmaking.AddRequestLobbyListStringFilter("GM", "1", ELobbyComparison.k_ELobbyComparisonEqual);
		}
		//
		if (IsPass == 1)
		{
			SteamMatchmaking.AddRequestLobbyListStringFilter("IsPass", "1", ELobbyComparison.k_ELobbyComparisonEqual);
		}
		else if (IsPass == 2)
		{
			SteamMatchmaking.AddRequestLobbyListStringFilter("IsPass", "0", ELobbyComparison.k_ELobbyComparisonEqual);
		}
		//
		if (FriendlyFire == 1)
		{
			SteamMatchmaking.AddRequestLobbyListStringFilter("FF", "1", ELobbyComparison.k_ELobbyComparisonEqual);
		}
		else if (FriendlyFire == 2)
		{
			SteamMatchmaking.AddRequestLobbyListStringFilter("FF", "0", ELobbyComparison.k_ELobbyComparisonEqual);
		}
	}

	/// <summary>
	/// For a fixed region, asks for Region equal to that code and not equal to the other two; AUTO
	/// adds nothing, so lobbies of every region are listed. The codes are the enum names that
	/// OnLobbyCreatedResponse writes with steamLobbyRegion.ToString().
	/// </summary>
	private void FilterLobbies(MMRegion region)
	{
		switch (region)
		{
			case MMRegion.EU:
				SteamMatchmaking.AddRequestLobbyListStringFilter("Region", "EU", ELobbyComparison.k_ELobbyComparisonEqual);
				SteamMatchmaking.AddRequestLobbyListStringFilter("Region", "US", ELobbyComparison.k_ELobbyComparisonNotEqual);
				SteamMatchmaking.AddRequestLobbyListStringFilter("Region", "AP", ELobbyComparison.k_ELobbyComparisonNotEqual);
				break;
			case MMRegion.US:
				SteamMatchmaking.AddRequestLobbyListStringFilter("Region", "EU", ELobbyComparison.k_ELobbyComparisonNotEqual);
				SteamMatchmaking.AddRequestLobbyListStringFilter("Region", "US", ELobbyComparison.k_ELobbyComparisonEqual);
				SteamMatchmaking.AddRequestLobbyListStringFilter("Region", "AP", ELobbyComparison.k_ELobbyComparisonNotEqual);
				break;
			case MMRegion.AP:
				SteamMatchmaking.AddRequestLobbyListStringFilter("Region", "EU", ELobbyComparison.k_ELobbyComparisonNotEqual);
				SteamMatchmaking.AddRequestLobbyListStringFilter("Region", "US", ELobbyComparison.k_ELobbyComparisonNotEqual);
				SteamMatchmaking.AddRequestLobbyListStringFilter("Region", "AP", ELobbyComparison.k_ELobbyComparisonEqual);
				break;
			case MMRegion.AUTO:
				break;
		}
	}

	/// <summary>
	/// Reads lobbies 0 to m_nLobbiesMatching-1 by index from the latest list result and copies each
	/// lobby's data keys, the same keys OnLobbyCreatedResponse writes, into a SteamLobbyInfo.
	/// </summary>
	public void OnLobbyMatchListResponse(LobbyMatchList_t pCallback, bool bIOFailure)
	{
		steamLobbiesInfos = new List<SteamLobbyInfo>();
		Debug.Log("LOBBY COUNT: " + pCallback.m_nLobbiesMatching);
		// Iterate over lobbies founded
		for (var i = 0; i < pCallback.m_nLobbiesMatching; ++i)
		{
			var lobbby = new SteamLobbyInfo();
			lobbby.Id = SteamMatchmaking.GetLobbyByIndex(i);
			lobbby.RN = SteamMatchmaking.GetLobbyData(lobbby.Id, "RN");
			lobbby.GM = SteamMatchmaking.GetLobbyData(lobbby.Id, "GM");
			lobbby.Pass = SteamMatchmaking.GetLobbyData(lobbby.Id, "Pass");
			lobbby.Ping = SteamMatchmaking.GetLobbyData(lobbby.Id, "Ping");
			lobbby.IsPass = SteamMatchmaking.GetLobbyData(lobbby.Id, "IsPass");
			lobbby.FriendlyFire = SteamMatchmaking.GetLobbyData(lobbby.Id, "FF");
			lobbby.Version = SteamMatchmaking.GetLobbyData(lobbby.Id, "Version");
			lobbby.Region = SteamMatchmaking.GetLobbyData(lobbby.Id, "Region");
			lobbby.EXIP = SteamMatchmaking.GetLobbyData(lobbby.Id, "EXIP");
			lobbby.INIP = SteamMatchmaking.GetLobbyData(lobbby.Id, "INIP");
			lobbby.INIPv6 = SteamMatchmaking.GetLobbyData(lobbby.Id, "INIPv6");
			lobbby.matchID = SteamMatchmaking.GetLobbyData(lobbby.Id, "matchID");
			// Guid is stored as decimal text from natHelper.guid.ToString() and is parsed back to
			// a ulong here.
			var guid = SteamMatchmaking.GetLobbyData(lobbby.Id, "Guid");
			lobbby.Guid = Convert.ToUInt64(guid);
			steamLobbiesInfos.Add(lobbby);
		}
		// The list is passed on even when no lobby matched, so the caller gets an empty list in
		// that case.
		steamDelegate(steamLobbiesInfos);
	}
	/// <summary>
	/// Logs membership changes only; the roster itself is kept through network messages.
	/// </summary>
	private void OnChatUpdate(LobbyChatUpdate_t pCallback)
	{
		Debug.Log("User " + pCallback.m_ulSteamIDUserChanged +
					" joins/leaves the lobby");
	}

	/// <summary>
	/// Records the lobby the local user entered, so Disconnect can leave it later.
	/// </summary>
	private void OnLobbyEnter(LobbyEnter_t pCallback)
	{
		m_Lobby = (CSteamID)pCallback.m_ulSteamIDLobby;
	}

	/// <summary>
	/// Publishes the host's connection details and room settings once Steam reports the new lobby;
	/// joiners read these keys in OnLobbyMatchListResponse. The result code is only logged, and
	/// every value comes from fields set before the match was created.
	/// </summary>
	private void OnLobbyCreatedResponse(LobbyCreated_t pCallback, bool bIOFailure)
	{
		m_Lobby = (CSteamID)pCallback.m_ulSteamIDLobby;
		// Rich presence "connect" is set to the lobby id, and the next line reads it back for the
		// log.
		SteamFriends.SetRichPresence("connect", m_Lobby.ToString());
		Debug.Log(SteamFriends.GetFriendRichPresence(m_Lobby, "connect"));
		Debug.Log("[" + LobbyCreated_t.k_iCallback +
				" - LobbyCreated] - " + pCallback.m_eResult +
				" -- " + pCallback.m_ulSteamIDLobby);

		SteamMatchmaking.SetLobbyData(m_Lobby, "LobbyID", m_Lobby.ToString());
		Debug.Log("MatchID Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "matchID", matchID.ToString());
		Debug.Log("MatchID Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "EXIP", externalIP);
		Debug.Log("EXIP Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "INIP", hostInternalIP);
		Debug.Log("INIP Passed");

		// Written as decimal text so that Convert.ToUInt64 in the list response can read it back.
		SteamMatchmaking.SetLobbyData(m_Lobby, "Guid", natHelper.guid.ToString());
		Debug.Log("Guid Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "INIPv6", hostInternalIPv6);
		Debug.Log("INIPv6 Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "Pass", steamLobbyPass);
		Debug.Log("Pass Passed");

		// IsPass is what SteamFilter matches on; Pass is stored separately as the raw text.
		SteamMatchmaking.SetLobbyData(m_Lobby, "IsPass", steamLobbyIsPass.ToString());
		Debug.Log("IsPass Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "FF", steamLobbyFriendlyFire.ToString());
		Debug.Log("FriendlyFire Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "RN", steamLobbyRN);
		Debug.Log("RN Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "GM", steamLobbyGM.ToString());
		Debug.Log("GameMode Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "Ping", steamLobbyPing.ToString());
		Debug.Log("Ping Passed");

		SteamMatchmaking.SetLobbyData(m_Lobby, "Version", steamLobbyVersion.ToString());
		Debug.Log("Version Passed");

		// Stores the enum name, which is exactly what FilterLobbies compares against.
		SteamMatchmaking.SetLobbyData(m_Lobby, "Region", steamLobbyRegion.ToString());
		Debug.Log("Region Passed");
	}

	/// <summary>
	/// Logs lobby data changes only.
	/// </summary>
	private void OnLobbyDataUpdate(LobbyDataUpdate_t pCallback)
	{
		Debug.Log("[" + LobbyDataUpdate_t.k_iCallback +
				" - LobbyDataUpdate] - " + pCallback.m_ulSteamIDLobby +
				" -- " + pCallback.m_ulSteamIDMember + " -- " + pCallback.m_bSuccess);
	}

	/// <summary>
	/// Raised with the key "connectionerror" when match creation fails.
	/// </summary>
	public event StringDelegate InsMessageWindow;

	/// <summary>
	/// When this event has subscribers they keep the roster, and CallOnPlayerConnected returns
	/// true; without subscribers it returns false and callers add to playersLobbyList themselves.
	/// </summary>
	public event OnPlayerConnectedDelegate OnPlayerConnectedEvent;

	/// <summary>
	/// Returns whether anyone handled the join, which decides whether the caller stores the player
	/// itself.
	/// </summary>
	bool CallOnPlayerConnected(string p_PlayerName, int connId)
	{
		if (OnPlayerConnectedEvent != null)
		{
			OnPlayerConnectedEvent(p_PlayerName, connId);
			return true;
		}
		return false;
	}

	public event ReplacedPlayerDelegate OnReplacedLobbyPlayer;

	/// <summary>
	/// Fired from waitLobbyList after a relay connection is swapped for a direct one, with the old
	/// and new ids.
	/// </summary>
	void CallReplacedLobbyPlayer(int oldConnId, int newConnId)
	{
		if (OnReplacedLobbyPlayer != null)
		{
			OnReplacedLobbyPlayer(oldConnId, newConnId);
		}
	}

    public event OnPlayerConnectedDelegate OnPlayerDisconnectedEvent;

    /// <summary>
    /// Raised for LobbyPlayerRemoved broadcasts; the name argument is always string.Empty there, so
    /// handlers must rely on connId.
    /// </summary>
    void CallOnPlayerDisconnected(string p_PlayerName, int connId)
    {
        if (OnPlayerDisconnectedEvent != null)
        {
            OnPlayerDisconnectedEvent(p_PlayerName, connId);
        }
    }

    public event OnLobbyInfoReceivedDelegate OnLobbyInforeceivedEvent;

    /// <summary>
    /// Passes on the roster array that arrived in LobbyInfo.
    /// </summary>
    void CallOnLobbyInfoReceieved(PlayerInfo[] info)
    {
        if (OnLobbyInforeceivedEvent != null)
        {
            OnLobbyInforeceivedEvent(info);
        }
    }

    public event OnReadyPressedDelegate OnReadyPressedEvent;

    /// <summary>
    /// Raised only for other players' ready changes; OnOtherPlayerReady returns before this for the
    /// local id.
    /// </summary>
    void CallReadyPressed(int connId, bool isReady)
    {
        if (OnReadyPressedEvent != null)
        {
            OnReadyPressedEvent(connId, isReady);
        }
    }

	/// <summary>
	/// Editor context-menu action for testing a client drop: logs the round-trip time, then
	/// disconnects the client.
	/// </summary>
	[ContextMenu("Disconnect")]
	public void TryDiscClient()
	{
		Debug.Log(client.GetRTT());
		client.Disconnect();
	}

	/// <summary>
	/// Builds the multi-line config dump that Awake logs after tuning the config.
	/// </summary>
	string ConnectionConfigToString(ConnectionConfig config)
	{
		StringBuilder str = new StringBuilder();
		str.Append("Connection config info");
		str.AppendFormat("AckDelay: {0}\n", config.AckDelay);
		str.AppendFormat("AcksType: {0}\n", config.AcksType);
		str.AppendFormat("AllCostTimeout: {0}\n", config.AllCostTimeout);
		str.AppendFormat("BandwidthPeakFactor: {0}\n", config.BandwidthPeakFactor);
		str.AppendFormat("ConnectTimeout: {0}\n", config.ConnectTimeout);
		str.AppendFormat("DisconnectTimeout: {0}\n", config.DisconnectTimeout);
		str.AppendFormat("FragmentSize: {0}\n", config.FragmentSize);
		str.AppendFormat("InitialBandwidth: {0}\n", config.InitialBandwidth);
		str.AppendFormat("MaxCombinedReliableMessageCount: {0}\n", config.MaxCombinedReliableMessageCount);
		str.AppendFormat("MaxCombinedReliableMessageSize: {0}\n", config.MaxCombinedReliableMessageSize);
		str.AppendFormat("MaxConnectionAttempt: {0}\n", config.MaxConnectionAttempt);
		str.AppendFormat("MaxSentMessageQueueSize: {0}\n", config.MaxSentMessageQueueSize);
		str.AppendFormat("MinUpdateTimeout: {0}\n", config.MinUpdateTimeout);
		str.AppendFormat("NetworkDropThreshold: {0}\n", config.NetworkDropThreshold);
		str.AppendFormat("OverflowDropThreshold: {0}\n", config.OverflowDropThreshold);
		str.AppendFormat("PacketSize: {0}\n", config.PacketSize);
		str.AppendFormat("PingTimeout: {0}\n", config.PingTimeout);
		str.AppendFormat("ReducedPingTimeout: {0}\n", config.ReducedPingTimeout);
		str.AppendFormat("ResendTimeout: {0}\n", config.ResendTimeout);
		str.AppendFormat("SendDelay: {0}\n", config.SendDelay);
		str.AppendFormat("UdpSocketReceiveBufferMaxSize: {0}\n", config.UdpSocketReceiveBufferMaxSize);
        return str.ToString();
	}
    /// <summary>
    /// Logs the result of the match attribute updates that UpdateMatchAttributes triggers.
    /// </summary>
    public override void OnSetMatchAttributes(bool success, string extendedInfo)
    {
        base.OnSetMatchAttributes(success, extendedInfo);
        Debug.Log(success + " " + extendedInfo);
    }
    /// <summary>
    /// finishLoadScene and CustomOnPlayerConnected compare the active scene with OfflineScene to
    /// tell the main menu from a running game.
    /// </summary>
    public string OfflineScene { get { return Scenes.MainMenu; } }
    public string OnlineScene { get { return Scenes.WorldGeneration; } }

    public static string version { get { return Application.version; } }
    /// <summary>
    /// Connection id the server assigned this client, set from LobbyInfo and changed by
    /// waitLobbyList on replacement; it is used to drop echoes of this client's own broadcasts.
    /// </summary>
    public int InfoConnId { get; set; }
    public bool isHost { get; set; }
    public bool isServer { get { return NetworkServer.active; } }
    /// <summary>
    /// False on the host even though it has a local client, because an active server rules it out.
    /// </summary>
    public bool isClient { get { return client != null && !isServer; } }
    public string localNickname { get; set; }
    public string roomName { get; set; }
    public const int defaultBufferSize = 960;
    /// <summary>
    /// Resources path prefix; SpawnPlayer adds the prefab name sent by the client.
    /// </summary>
    const string playerObjectsPath = "Prefabs/Multiplayer/MultiplayerPrefabs/";

    /// <summary>
    /// Starts with an empty handler, so raising it needs no null check.
    /// </summary>
    public event Action<LobbyConnectionStatus> LobbyConnectionStatusChanged = delegate (LobbyConnectionStatus a) { };
    /// <summary>
    /// Requires client to be set; reading it without a client throws.
    /// </summary>
    public NetworkConnection LocalConnection { get { return client.connection; } }
    /// <summary>
    /// True while the number of clients is below maxClients.
    /// </summary>
    bool ShouldBeVisible { get { return numClients < maxClients; } }

    /// <summary>
    /// Server-side list of connection id and character name; clients replace their copy whenever a
    /// PlayerListUpdate arrives.
    /// </summary>
    public List<PlayerReference> PlayersNames { get; private set; }
    /// <summary>
    /// Set on the server in CallPlayer and broadcast; clients take it from HostStartGame messages.
    /// </summary>
    public bool HostGameStarted { get; private set; }

    /// <summary>
    /// Matchmaker hosts for each region; ChangeMMHost switches between them and Awake pings every
    /// address they resolve to.
    /// </summary>
    public const string autoHost = "mm.unet.unity3d.com";
    public const string euHost = "eu1-mm.unet.unity3d.com";
    public const string usHost = "us1-mm.unet.unity3d.com";
    public const string apHost = "ap1-mm.unet.unity3d.com";
    /// <summary>
    /// -1 means no result yet, or no answer within five seconds; the is*Ping flags only mark that
    /// an attempt ended, whether or not it succeeded.
    /// </summary>
    public int autoPing = -1;
    public int euPing = -1;
    public int usPing = -1;
    public int apPing = -1;
    public bool isEuPing = false;
    public bool isUsPing = false;
    public bool isApPing = false;
    public bool isAuPing = false;

    /// <summary>
    /// Host's setting, sent to clients as 1 or 0 in LobbyInfo and overwritten from it on receipt.
    /// </summary>
    public bool friendlyFire = true;


    public static MultiplayerManager instance = null;

    public string playerName;
    /// <summary>
    /// Set when the host announces it is leaving. It suppresses the save in ClientDisconnect and
    /// lets OnServerDisconnect force the host's own disconnect once one lobby entry remains.
    /// </summary>
    public bool quitTrigger;
    /// <summary>
    /// True after LaunchGame, or on a client told to load the world scene; it chooses between lobby
    /// teardown and save-and-quit on disconnect, and gates removal from playersLobbyList.
    /// </summary>
    bool inGame;
    /// <summary>
    /// Makes ClientDisconnect run only once, even if a kick, a host quit and a drop all start it.
    /// </summary>
    bool isQuitting;
    string lastPass = string.Empty;
    /// <summary>
    /// Server map from connection id to the player's reported external IP; checkRTTs pings each IP
    /// and WaitForClientsQuit waits for the map to empty.
    /// </summary>
    public Dictionary<int, string> connections = new Dictionary<int, string>();
    /// <summary>
    /// Match ids kept so Disconnect can destroy the match when the host leaves.
    /// </summary>
    CustomMatchInfo currentMatchIfo;
    /// <summary>
    /// Loading controller instance, created once from the loadingController prefab and reused while
    /// it exists.
    /// </summary>
    LoadingController m_LoadingController;
    WaitConnectingNewManager m_WaitConnectingNewManager;
    /// <summary>
    /// Lobby roster of PlayerInfo entries, matched by connId everywhere in this class.
    /// </summary>
    public List<PlayerInfo> playersLobbyList = new List<PlayerInfo>();
    public LoadingController loadingController;
    public Transport localTransport;
    /// <summary>
    /// Transports keyed by a uint id; OnPlayerGetEffect looks the target up by the message's
    /// uintValue.
    /// </summary>
    public Dictionary<uint, Transport> allTransports = new Dictionary<uint, Transport>();
    /// <summary>
    /// Delegates called with true on a successful match create or join.
    /// </summary>
    ResponseDelegate m_OnMatchCreateDelegate;
    ResponseDelegate m_OnMatchJoinedDelegate;
    public SimpleDelegate kickDelegate;
    /// <summary>
    /// Starts empty so OnClientGetRTT can raise it without a null check.
    /// </summary>
    public Action RTTUpdated = () => { };
    int GM;


    /// <summary>
    /// Keeps a single manager: the first one becomes instance, and later copies destroy their
    /// GameObject and return before any setup. The config then gets 1536 * 1000 = 1,536,000 initial
    /// bandwidth, 1440-byte packets and an 8192-byte receive buffer, and one ping coroutine starts
    /// for each address of each matchmaker host.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        //init
        PlayersNames = new List<PlayerReference>();
        localNickname = Profile.netNick;

        connectionConfig.InitialBandwidth = 1536 * 1000;
        connectionConfig.PacketSize = 1440;
        connectionConfig.UdpSocketReceiveBufferMaxSize = 8192;

        Debug.Log(ConnectionConfigToString(connectionConfig));

        // A host that resolves to several addresses runs one coroutine per address; each that
        // completes writes the same field, so the last to finish sets the value.
        var eu = ResolveHost(euHost, MMRegion.EU);
        foreach (var ip in eu)
        {
            Ping ping = new Ping(ip.ToString());
            StartCoroutine(Pinging(ping, MMRegion.EU));

        }
        var us = ResolveHost(usHost, MMRegion.US);
        foreach (var ip in us)
        {
            Ping ping = new Ping(ip.ToString());
            StartCoroutine(Pinging(ping, MMRegion.US));
        }
        var ap = ResolveHost(apHost, MMRegion.AP);
        foreach (var ip in ap)
        {
            Ping ping = new Ping(ip.ToString());
            StartCoroutine(Pinging(ping, MMRegion.AP));
        }
        var auto = ResolveHost(autoHost, MMRegion.AUTO);
        foreach (var ip in auto)
        {
            Ping ping = new Ping(ip.ToString());
            StartCoroutine(Pinging(ping, MMRegion.AUTO));
        }

        // Taken from the same GameObject.
        m_WaitConnectingNewManager = GetComponent<WaitConnectingNewManager>();
    }
    /// <summary>
    /// Polls once a frame for up to five seconds counted in Time.deltaTime, which follows time
    /// scale, so a scale of 0 stalls the count. Example: if the EU ping completes with time 42,
    /// euPing becomes 42; if it is still pending at five seconds, isEuPing is set but euPing keeps
    /// its old value.
    /// </summary>
    IEnumerator Pinging(Ping ping, MMRegion region)
    {
        float time = 0f;
        while (!ping.isDone && time < 5)
        {
            time += Time.deltaTime;
            yield return null;
        }
        switch (region)
        {
            case MMRegion.AP:
                isApPing = true;
                if (ping.isDone)
                    apPing = ping.time;
                break;
            case MMRegion.EU:
                isEuPing = true;
                if (ping.isDone)
                    euPing = ping.time;
                break;
            case MMRegion.US:
                isUsPing = true;
                if (ping.isDone)
                    usPing = ping.time;
                break;
            case MMRegion.AUTO:
                isAuPing = true;
                if (ping.isDone)
                    autoPing = ping.time;
                break;
        }
        Debug.Log($"Ping {ping.ip} {region} {ping.time}");
        // Frees the native ping whether or not it finished.
        ping.DestroyPing();

    }

    /// <summary>
    /// Tries each address of the auto host in turn, waiting with no time limit, and keeps the first
    /// non-negative time; the ping argument is replaced on the first pass.
    /// </summary>
    IEnumerator PingingAuto(Ping ping)
    { 
        var adresses = Dns.GetHostAddresses(autoHost);
        foreach (var ip in adresses)
        {
            ping = new Ping(ip.ToString());
            while (!ping.isDone)
            {
                
                yield return null;
            }
            if (ping.time >= 0)
            {
                autoPing = ping.time;
                break;
            }
        }
        yield return null;
        Debug.Log("Ping auto "+autoPing.ToString());
        ping.DestroyPing();
    }

    delegate void MessageDelegate(NetworkMessage msg);
    /// <summary>
    /// Defers a handler until WorldBridge.instance exists, then calls it with the same message
    /// object.
    /// </summary>
    void waitBridge(MessageDelegate delegm, NetworkMessage msg)
    {
        StartCoroutine(WaitingWorldBridge(delegm, msg));
    }

    /// <summary>
    /// Checks at each frame end with no timeout, so the coroutine runs until a bridge appears or
    /// this object is destroyed.
    /// </summary>
    IEnumerator WaitingWorldBridge(MessageDelegate msgDelegate, NetworkMessage msg)
    {
        while (!WorldBridge.instance)
        {
            yield return YieldContainer.EndOfFrame;
        }

        msgDelegate(msg);
    }

    delegate void PingDelegate(int time, int connId);
    delegate void SendPing(int connId, string ip, PingDelegate callback);
    float checkPeriod = 15f;
    /// <summary>
    /// Every checkPeriod (15 seconds of scaled time), pings each stored client IP and broadcasts
    /// the result; the loop runs while instance is set. It is started by a successful
    /// OnMatchCreate, so it runs only on the host.
    /// </summary>
    IEnumerator checkRTTs(SendPing sendPing)
    {
        float time = 0f;
        while (instance)
        {
            time = 0f;
            while (time < checkPeriod)
            {
                time += Time.deltaTime;
                yield return YieldContainer.EndOfFrame;
            }
            foreach (var connection in connections.ToArray())
            {
                // Here sendPing is the delegate parameter, which is sendingPing, and this.sendPing
                // is the broadcast method passed as its callback.
                sendPing(connection.Key, connection.Value, this.sendPing);
            }
        }
    }

    /// <summary>
    /// Starts a native ping to the client's IP and reports the time through the callback when it
    /// completes.
    /// </summary>
    void sendingPing(int connId, string ip, PingDelegate callback)
    {
        Ping ping = new Ping(ip);
        StartCoroutine(checkingPing(ip, connId, ping, callback));
    }

    /// <summary>
    /// Reuses TestSeedMessage: seed carries the connection id and time the ping result; clients
    /// match seed against playersLobbyList in OnClientGetRTT.
    /// </summary>
    void sendPing(int time, int connId)
    {
        var message = new TestSeedMessage();
        message.seed = connId;
        message.time = time;
        NetworkServer.SendToAll((short)CustomMsgType.RTTGet, message);
    }

    /// <summary>
    /// Waits with no limit of its own, then hands back the ping time and frees the ping.
    /// </summary>
    IEnumerator checkingPing(string address, int connId, Ping p, PingDelegate callback)
    {
        while (!p.isDone)
        {
            yield return null;
        }
        callback(p.time, connId);

        p.DestroyPing();
    }

    /// <summary>
    /// Called by the loading controller when a scene has loaded. In the main menu it does nothing;
    /// otherwise the host replays its scene-change hook, the local client marks itself ready before
    /// asking the server to spawn its Profile.player prefab, and the scene name is broadcast.
    /// </summary>
    void finishLoadScene()
    {
        Scene active = SceneManager.GetActiveScene();
        if (active.name == OfflineScene)
            return;
        if (NetworkServer.active)
            OnServerSceneChanged(active.name);
        ClientScene.Ready(LocalConnection);
        CallPlayer(Profile.player);
        StringMessage msg = new StringMessage();
        msg.value = SceneManager.GetActiveScene().name;
        NetworkServer.SendToAll((short)CustomMsgType.CustomScene, msg);
    }


    /// <summary>
    /// Takes the first start position and moves it to the end, so spawns rotate: with points A, B,
    /// C the first spawn uses A and leaves B, C, A. At least one start position is required.
    /// </summary>
    void SpawnPlayer(string name, NetworkConnection conn, short _playerControllerId)
    {
        Transform start = startPositions[0];
        startPositions.Remove(start);
        startPositions.Add(start);
        // name selects a prefab under playerObjectsPath; for an unknown name Resources.Load
        // returns null.
        GameObject player = GameObject.Instantiate(Resources.Load<GameObject>(playerObjectsPath + name), start.position, start.rotation);
        NetworkServer.AddPlayerForConnection(conn, player, _playerControllerId);
        NetworkServer.SpawnObjects();
    }
    /// <summary>
    /// World-play client handlers. They are registered on connect and registered again after a
    /// connection replacement, together with the lobby handlers.
    /// </summary>
    public void RegisterGameHandlers()
    {
        RegisterHandlerClient((short)CustomMsgType.ChangeWeather, OnChangeWeather);
        RegisterHandlerClient((short)CustomMsgType.PickUpAnswer, OnPickupClient);
        RegisterHandlerClient((short)CustomMsgType.ChangeObjectStatRequest, OnObjectStatChanged);

        RegisterHandlerClient((short)CustomMsgType.DoorStateClient, OnEnvActionClient);
        RegisterHandlerClient((short)CustomMsgType.ResponseBuildUpdate, OnResponseBuildUpdate);
        RegisterHandlerClient((short)CustomMsgType.ResponseTaskComplete, OnResponseTaskComplete);
        RegisterHandlerClient((short)CustomMsgType.GetEffectToClient, OnGetEffect);
        RegisterHandlerClient((short)CustomMsgType.ResponseAdditionalQuestData, OnResponseAdditionalQuestData);
        RegisterHandlerClient((short)CustomMsgType.ResponseNotifyEvent, OnResponseNotifyEvent);
    }
    void AddPlayerSystem(NetworkMessage netMsg)
    {
        Debug.Log("wtf");
    }



    /// <summary>
    /// Lobby and session client handlers; OnClientConnect registers them before it sends
    /// PlayerConnected, so the LobbyInfo reply already has a handler.
    /// </summary>
    void CustomClientRegisterHandlers()
    {
        RegisterHandlerClient(MsgType.AddPlayer, AddPlayerSystem);
        RegisterHandlerClient((short)CustomMsgType.SendWorldSeed, OnSendWorld);
        RegisterHandlerClient((short)CustomMsgType.SendWorldChunk, OnReceiveChunk);
        RegisterHandlerClient((short)CustomMsgType.LobbyInfo, OnLobbyInfoReceived);
        RegisterHandlerClient((short)CustomMsgType.OnPlayerReadyToClient, OnOtherPlayerReady);
        RegisterHandlerClient((short)CustomMsgType.LobbyPlayerAdded, LobbyPlayerAdded);
        RegisterHandlerClient((short)CustomMsgType.LobbyPlayerRemoved, LobbyPlayerRemoved);
        RegisterHandlerClient((short)CustomMsgType.ChatMessageClient, OnChatMessage);
        RegisterHandlerClient((short)CustomMsgType.ResponseMapOpened, OnResponseMapOpen);
        RegisterHandlerClient((short)CustomMsgType.ServerChunksSent, OnServerChunksSent);
        RegisterHandlerClient((short)CustomMsgType.PlayerListUpdate, OnClientRecievedPlayerListMessage);
        RegisterHandlerClient((short)CustomMsgType.CustomScene, OnCustomScene);
        RegisterHandlerClient((short)CustomMsgType.ServerQuit, OnServerQuitMessage);
        RegisterHandlerClient((short)CustomMsgType.RTTGet, OnClientGetRTT);
        RegisterHandlerClient((short)CustomMsgType.KickMessage, OnKicked);
        RegisterHandlerClient((short)CustomMsgType.PlayerLobbyReplacedClient, ReplaceConnectionForLobby);
        RegisterHandlerClient((short)CustomMsgType.HostStartGame, OnHostStartGameMessage);
    }

    /// <summary>
    /// Server handlers, registered in OnStartServer; most relay a request to every client or answer
    /// the sender.
    /// </summary>
    void CustomServerRegisterHandlers()
    {
        NetworkServer.RegisterHandler((short)CustomMsgType.RequestWorld, OnRequestWorld);
        NetworkServer.RegisterHandler((short)CustomMsgType.CustomAddPlayer, OnAddPlayer);
        NetworkServer.RegisterHandler((short)CustomMsgType.ChangeObjectStatAnswer, OnStatChangeObjectRequest);
        NetworkServer.RegisterHandler((short)CustomMsgType.PlayerConnected, CustomOnPlayerConnected);
        NetworkServer.RegisterHandler((short)CustomMsgType.OnPlayerReadyToServer, PlayerReadyPressed);
        NetworkServer.RegisterHandler((short)CustomMsgType.ChatMessageServer, OnRequestChatMessage);
        NetworkServer.RegisterHandler((short)CustomMsgType.DoorStateServer, OnEnvActionServer);
        NetworkServer.RegisterHandler((short)CustomMsgType.GetDoorState, OnRequstActionState);
        NetworkServer.RegisterHandler((short)CustomMsgType.RequestBuildUpdate, OnRequestBuildUpdate);
        NetworkServer.RegisterHandler((short)CustomMsgType.RequestTaskComplete, OnRequestTaskComplete);
        NetworkServer.RegisterHandler((short)CustomMsgType.RequestMapOpened, OnRequestMapOpen);
        NetworkServer.RegisterHandler((short)CustomMsgType.RequestWorldChanges, OnRequestChanges);
        NetworkServer.RegisterHandler((short)CustomMsgType.PlayerListRequest, OnServerRecievedPlayerListRequestMessage);
        NetworkServer.RegisterHandler((short)CustomMsgType.ClientResendChunks, OnClientResendChunks);
        NetworkServer.RegisterHandler((short)CustomMsgType.GetEffectToServer, OnPlayerGetEffect);
        NetworkServer.RegisterHandler((short)CustomMsgType.RTTSend, OnServerGetRTT);
        NetworkServer.RegisterHandler((short)CustomMsgType.PlayerLobbyReplacedServer, ServerReplaceConn);
        NetworkServer.RegisterHandler((short)CustomMsgType.RequestNotifyEvent, OnRequestNotifyEvent);
    }
    /// <summary>
    /// Runs when the relay connection is replaced by a direct one: handlers are registered on the
    /// new connection, and the old InfoConnId goes to the server. ServerReplaceConn then remaps the
    /// id and broadcasts it, and ReplaceConnectionForLobby applies it on each client.
    /// </summary>
    public override void OnConnectionReplacedClient(NetworkConnection oldConnection, NetworkConnection newConnection)
    {
        base.OnConnectionReplacedClient(oldConnection, newConnection);
        CustomClientRegisterHandlers();
        RegisterGameHandlers();
        // after replace we need to provide new id connection to lobby player lists
        ReplaceLobbyPlayer message = new ReplaceLobbyPlayer();
        message.playerIp = externalIP;
        message.oldConnId = InfoConnId;
        LocalConnection.Send((short)CustomMsgType.PlayerLobbyReplacedServer, message);
    }
    /// <summary>
    /// Finishes a join: reports success to the join delegate, registers handlers, then sends the
    /// nickname and external IP; the server answers in CustomOnPlayerConnected.
    /// </summary>
    public override void OnClientConnect(NetworkConnection conn)
    {
        Debug.Log(client);
        if (m_OnMatchJoinedDelegate != null)
            m_OnMatchJoinedDelegate(true);
        CustomClientRegisterHandlers();
        RegisterGameHandlers();
        //заполняем информацию в месседже об игроке
        PlayerConnectedMessage infoMessage = new PlayerConnectedMessage(); // очищаем сообщно перед каждой отправкой

        infoMessage.playerName = localNickname;

        infoMessage.playerIp = externalIP;

        LocalConnection.Send((short)CustomMsgType.PlayerConnected, infoMessage);

        Debug.Log("OnClientConnect");
    }

    /// <summary>
    /// Runs the base teardown only when the connection and NAT peer exist, and logs instead of
    /// rethrowing if it throws. In a game it starts ClientDisconnect without saving; in the lobby
    /// it marks Disconnected, closes the start window, stops matchmaking and destroys the manager.
    /// </summary>
    public override void OnClientDisconnect(NetworkConnection conn)
    {
        try
        {
            if (conn != null && natHelper != null && natHelper.rakPeer != null)
            {
                // The break window is set to timeout before the base teardown runs.
                if (conn.lastError == NetworkError.Timeout)
                {
                    MessageBreakWindow.CurrentType = MessageBreakType.Timeout;
                }
                base.OnClientDisconnect(conn);
            }
            else
            {
                Debug.LogError($"Disconnects with null, conn {conn != null} nathelper {natHelper!=null} rakpeer {(natHelper==null? false : natHelper.rakPeer != null)}");
            }
        }
        catch
        {
            Debug.LogError($"Disconnect faulted");
        }
        if (inGame)
        {
            StartCoroutine(ClientDisconnect(false));
        }
        else
        {
            if (lobbyConnectionStatus != LobbyConnectionStatus.Disconnected)
            {
                lobbyConnectionStatus = LobbyConnectionStatus.Disconnected;
                LobbyConnectionStatusChanged(lobbyConnectionStatus);
            }

            if (MainMenuCanvasSoul.Instance != null)
            {
                MainMenuCanvasSoul.Instance.CloseStartGameWindow();
            }

            StopMatchMaker();
            Shutdown();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// On success, creates a public Steam lobby for 8 members, whose callback publishes the host
    /// details. It also picks the start tile, keeps the match ids, notifies the create delegate and
    /// starts RTT polling. On failure it raises "connectionerror", leaves the lobby and stops the
    /// host.
    /// </summary>
    public override void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        base.OnMatchCreate(success, extendedInfo, matchInfo);

        Debug.Log("OnMatchCreate success status " + success+ " extended info "+ extendedInfo);


        if (success)
        {
            var handle = SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, 8);
            OnLobbyCreatedResponseCallResult.Set(handle);
            MonoBehaviour.print("SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, 8) : " + handle);

            // With a current save, its startTileIndex is used, or 0 when that is -1; with no save,
            // a random tile from 0 to 4 is chosen, since Random.Range with int bounds excludes the
            // maximum.
            World.startIndex = Save.current != null? Save.current.startTileIndex != -1?Save.current.startTileIndex:0:UnityEngine.Random.Range(0, 5);

            currentMatchIfo.networkId = matchInfo.networkId;
            currentMatchIfo.nodeId = matchInfo.nodeId;

            if (m_OnMatchCreateDelegate != null)
                m_OnMatchCreateDelegate(true);
            StartCoroutine(checkRTTs(sendingPing));
        }
        else
        {
            if (InsMessageWindow != null)
            {
                InsMessageWindow?.Invoke("connectionerror");
            }
            SteamMatchmaking.LeaveLobby(m_Lobby);
            StopHost();
        }
    }

    /// <summary>
    /// A failed join disconnects and moves the status to Error. A successful one stores the match
    /// info, starts a client only if none is active, and keeps the ids for later.
    /// </summary>
    public override void OnMatchJoined(bool success, string extendedInfo, MatchInfo info)
    {
        base.OnMatchJoined(success, extendedInfo, info);
        Debug.Log("OnMatchJoined success status " + success + " extended info " + extendedInfo);
        if (success == false)
        {
            Disconnect();
            if (lobbyConnectionStatus != LobbyConnectionStatus.Error)
            {
                lobbyConnectionStatus = LobbyConnectionStatus.Error;
                LobbyConnectionStatusChanged(lobbyConnectionStatus);
            }
            Debug.LogError("JoinedMatchCustom success " + success + " extendedinfo " + extendedInfo);
            //cant do the connection
            return;
        }
        matchInfo = info;
        if (!NetworkClient.active)
        {
            base.StartClient(matchInfo);
        }
        currentMatchIfo.nodeId = matchInfo.nodeId;
        currentMatchIfo.networkId = matchInfo.networkId;

    }

    /// <summary>
    /// Reads the prefab name from the add-player extra message and spawns it; OnAddPlayer, for
    /// CustomAddPlayer, leads to the same SpawnPlayer.
    /// </summary>
    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId, NetworkReader extraMessageReader)
    {
        base.OnServerAddPlayer(conn, playerControllerId, extraMessageReader);
        Debug.Log("OnServerAddPlayer");

        StringMessage message = extraMessageReader.ReadMessage<StringMessage>();
        SpawnPlayer(message.value, conn, playerControllerId);
    }

    public Action OnPlayerListUpdated = () => { };
    public Action OnHostStartGame = () => { };
    public OnChatMessageDelegate onChatMessage;
    public OnChatMessageDelegate onSystemMessage;

    /// <summary>
    /// Moves to Connecting unless the status is already Connecting or Connected, so a restart never
    /// steps back from Connected.
    /// </summary>
    public override void OnStartClient(NetworkClient client)
    {
        if (lobbyConnectionStatus != LobbyConnectionStatus.Connecting && lobbyConnectionStatus != LobbyConnectionStatus.Connected)
        {
            lobbyConnectionStatus = LobbyConnectionStatus.Connecting;
            LobbyConnectionStatusChanged(lobbyConnectionStatus);
        }
        Debug.Log("Status: " + lobbyConnectionStatus);
		base.OnStartClient(client);
    }

    /// <summary>
    /// Each new connection makes the server rebroadcast the name list and the started flag, so the
    /// newcomer receives both.
    /// </summary>
    public override void OnServerConnect(NetworkConnection conn)
    {
        base.OnServerConnect(conn);
        SendPlayerNamesUpdate();
        SendHostStartGameMessage();
    }

    /// <summary>
    /// Tells a real leave apart from a NAT upgrade. With no other connection from the same client,
    /// the player is removed from every list and all clients are told; with one, its players and
    /// objects move to that connection.
    /// </summary>
    public override void OnServerDisconnect(NetworkConnection conn)
    {
        NetworkConnection checkedConn = checkForAnotherConnectionFromTheSameClient(conn, (NATTraversal.ConnectionType)7);
        if (checkedConn == null)
        {
            if (migrationManager != null)
            {
                // destroy object sets authority to null in server or the server will take the authority inside
                migrationManager.SendPeerInfo();
            }

            NetworkServer.DestroyPlayersForConnection(conn);
            LobbyPlayerRemovedMessage message = new LobbyPlayerRemovedMessage();
            message.connId = conn.connectionId;
            NetworkServer.SendToAll((short)CustomMsgType.LobbyPlayerRemoved, message);
            // Removing the id stops RTT checks for it and lets WaitForClientsQuit see the count
            // fall.
            connections.Remove(conn.connectionId);
            var isClientConnectionInfoMessage = default(ConnectionInfoMessage);
            // The client's GUID is released from connectedClientGUIDs only when its info message
            // is known.
            connectionInfoByConnection.TryGetValue(conn, out isClientConnectionInfoMessage);
            if (isClientConnectionInfoMessage != null)
            {
                connectedClientGUIDs.Remove(isClientConnectionInfoMessage.clientGUID);
            }
            UpdateMatchAttributes();

            PlayersNames.RemoveAll((PlayerReference c) => { return c.connId == conn.connectionId; });
            SendPlayerNamesUpdate();
            if (inGame)
                playersLobbyList.Remove(playersLobbyList.Find(x => x.connId == conn.connectionId));
            // After the host's quit broadcast, once one lobby entry is left the host disconnects
            // with force, which skips the ServerQuit branch of Disconnect; entries leave
            // playersLobbyList only while inGame.
            if (quitTrigger && playersLobbyList.Count == 1)
            {
                Disconnect(true);
            }
            Debug.LogError("ServerDisconnected");
        }
        else
        {
            // Ownership moves only if the dropped connection had players or owned objects.
            if ((conn.playerControllers != null && conn.playerControllers.Count > 0)
            || (conn.clientOwnedObjects != null && conn.clientOwnedObjects.Count > 0))
            {
                replaceConnection(conn, checkedConn);
                OnConnectionReplacedServer(conn, checkedConn);

                // Relay connection was ready when the connection was replaced, simulate that that the new connection is ready
                checkedConn.isReady = true;
                Debug.Log("NATTraveral: relay connection replaced with direct connection");
            }
        }


        // Runs on both branches, so no info entry outlives its connection.
        connectionInfoByConnection.Remove(conn);
    }

    /// <summary>
    /// Does nothing unless a server is running.
    /// </summary>
    private void SendPlayerNamesUpdate()
    {
        if (!NetworkServer.active)
            return;
        var message = new PlayerNamesMessage();
        message.names = PlayersNames.ToArray();
        NetworkServer.SendToAll((short)CustomMsgType.PlayerListUpdate, message);
    }

    private void SendHostStartGameMessage()
    {
        if (!NetworkServer.active)
            return;
        var message = new BoolMessage();
        message.value = HostGameStarted;
        NetworkServer.SendToAll((short)CustomMsgType.HostStartGame, message);
    }

	/// <summary>
	/// WorldBridge starts its server side before the base scene-change handling.
	/// </summary>
	public override void OnServerSceneChanged(string sceneName)
	{
        if (WorldBridge.instance)
        {
            WorldBridge.instance.OnStartServer();
        }
        base.OnServerSceneChanged(sceneName);
        Debug.Log("OnServerSceneChanged");
	}

    /// <summary>
    /// Server handlers are registered after the base start.
    /// </summary>
    public override void OnStartServer()
    {
        base.OnStartServer();
        CustomServerRegisterHandlers();
        Debug.Log("OnStartServer");

    }


    /// <summary>
    /// Replaces the base scene change. Clients get a CustomScene message and load through
    /// OnCustomScene, while the host loads through its own LoadingController. If a controller
    /// already exists, nothing new is loaded here.
    /// </summary>
    public override void ServerChangeScene(string newSceneName)
    {
        StringMessage message = new StringMessage();
        message.value = newSceneName;

        NetworkServer.SendToAll((short)CustomMsgType.CustomScene, message);

        if (!m_LoadingController)
        {
            m_LoadingController = Instantiate(loadingController);
            m_LoadingController.loadDelegate = finishLoadScene;
            m_LoadingController.SetLoadingScene(newSceneName, false);
        }

        Debug.Log("ServerChangeScene");
    }

    /// <summary>
    /// AUTO and any other region fall back to autoPing; -1 means that region has no result.
    /// </summary>
    public int getCurrentServerPing()
    {
        switch (currentRegion)
        {
            case MMRegion.AP:
                return apPing;

            case MMRegion.EU:
                return euPing;

            case MMRegion.US:
                return usPing;

            default:
                return autoPing;
        }

        
    }

    /// <summary>
    /// KickMessage goes to everyone. Clients whose InfoConnId differs only announce the name, in
    /// chat during a game or as a system message in the lobby. The matching client sets the break
    /// type, runs kickDelegate and quits with a save.
    /// </summary>
    public void OnKicked(NetworkMessage netMsg)
    {
        var msg = netMsg.ReadMessage<LobbyPlayerRemovedMessage>();
        if (msg.connId != InfoConnId)
        {
            if (inGame)
            {
                if (playersLobbyList.Any(x => x.connId == msg.connId))
                {
                    var cName = playersLobbyList.Find(x => x.connId == msg.connId).playerName;
                    $"Interface:Chat:Kicked".T("[username]", cName).ToChat();
                }
            }
            else
            {
                if (onSystemMessage != null)
                {
                    if (playersLobbyList.Any(x => x.connId == msg.connId))
                    {
                        var cName = playersLobbyList.Find(x => x.connId == msg.connId).playerName;
                        var message = "Interface:Chat:Kicked".T("[username]", cName).ToUpper();
                        onSystemMessage.Invoke(0, message);
                    }
                }
            }
            return;
        }
        MessageBreakWindow.CurrentType = MessageBreakType.KickedByHost ;
        if (kickDelegate != null)
            kickDelegate();
        StartCoroutine(ClientDisconnect(true));
    }

    public void OnServerGetRTT(NetworkMessage netMsg)
    {

    }

    /// <summary>
    /// seed holds the connection id; an unknown id still raises RTTUpdated.
    /// </summary>
    public void OnClientGetRTT(NetworkMessage netMsg)
    {
        var msg = netMsg.ReadMessage<TestSeedMessage>();
        var player = playersLobbyList.Find(x => x.connId == msg.seed);
        if (player != null)
        {
            player.SetRTT(msg.time);
        }

        RTTUpdated();
    }

    /// <summary>
    /// Forwards the effect to the client whose transport is keyed by uintValue; the key must exist,
    /// because the dictionary indexer throws otherwise.
    /// </summary>
    public void OnPlayerGetEffect(NetworkMessage netMsg)
    {
        var msg = netMsg.ReadMessage<UintStringMessage>();
        allTransports[msg.uintValue].connectionToClient.Send((short)CustomMsgType.GetEffectToClient, msg);
    }

    /// <summary>
    /// Adds each effect string in the message to the local player.
    /// </summary>
    public void OnGetEffect(NetworkMessage netMsg)
    {
        var msg = netMsg.ReadMessage<UintStringMessage>();
        foreach (var effect in msg.stringValue)
        {
            Player.local.AddEffect(effect, true);
        }
    }

    /// <summary>
    /// The host receives its own ServerQuit broadcast too, and isHost makes it ignore it.
    /// </summary>
    public void OnServerQuitMessage(NetworkMessage msg)
    {
        if (!isHost)
        {
            MessageBreakWindow.CurrentType = MessageBreakType.HostQuit;
            StartCoroutine(ClientDisconnect(true));
        }
    }

    /// <summary>
    /// Only pure clients react, since the host loads in ServerChangeScene. A message naming the
    /// current scene is dropped, for example the name finishLoadScene rebroadcasts after a client
    /// has already arrived, and inGame follows whether the target is the world scene.
    /// </summary>
    public void OnCustomScene(NetworkMessage netMsg)
    {
        if (!IsClientConnected() || NetworkServer.active)
            return;

        StringMessage msg = netMsg.ReadMessage<StringMessage>();


        if (msg.value == SceneManager.GetActiveScene().name)
            return;
        inGame = msg.value == Scenes.WorldGeneration;
        if (!m_LoadingController)
        {
            m_LoadingController = Instantiate(loadingController);
        }
        m_LoadingController.loadDelegate = finishLoadScene;
        m_LoadingController.SetLoadingScene(msg.value, false);
    }
    void OnServerChunksSent(NetworkMessage netMsg)
    {
        WorldBridge.instance.ChunksSent();

    }
    /// <summary>
    /// Passes the sender's connection id and the message's isReady value to WorldBridge.
    /// </summary>
    public void OnClientResendChunks(NetworkMessage netMsg)
    {
        WorldBridge.instance.ResendChunks(netMsg.conn.connectionId, netMsg.ReadMessage<OnPlayerReadyMessage>().isReady);
    }

    /// <summary>
    /// Adds a name only when no entry has it yet, first dropping any entry for the same connection
    /// id so a connection holds one name. A duplicate name leaves the list unchanged, but it is
    /// still broadcast. The connection id comes from the message body, not from netMsg.conn.
    /// </summary>
    public void OnServerRecievedPlayerListRequestMessage(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<RequestPlayerList>();
        if (!PlayersNames.Any(p => p.characterName == message.playerName))
        {
            PlayersNames.RemoveAll(p => p.connId == message.connectionId);
            PlayersNames.Add(new PlayerReference()
            {
                connId = message.connectionId,
                characterName = message.playerName,
            });
        }
        Debug.LogWarningFormat(@"Requested player with id {0} connId {1}", playerName, message.connectionId);
        SendPlayerNamesUpdate();
    }

    public void OnRequestChanges(NetworkMessage netMsg)
    {
        WorldBridge.instance.SendWorldChanges(netMsg.conn.connectionId);
    }

    /// <summary>
    /// Relays the map-open message unchanged to every client.
    /// </summary>
    public void OnRequestMapOpen(NetworkMessage msg)
    {
        NetworkServer.SendToAll((short)CustomMsgType.ResponseMapOpened, msg.ReadMessage<OpenMapMessage>());
    }

    /// <summary>
    /// vectors and radius are parallel arrays, so tile i opens with radius[i]; the sender skips its
    /// own message.
    /// </summary>
    public void OnResponseMapOpen(NetworkMessage msg)
    {
        var message = msg.ReadMessage<OpenMapMessage>();
        if (message.connId == InfoConnId)
            return;
        "Interface:RadiostationActivation".T().ToChat();
        for (int i = 0; i < message.vectors.Length; i++)
        {
            Singleton<WildMap.MapController>.GetInstance().OpenTilesByRadius(new Index(message.vectors[i].x, message.vectors[i].y), message.radius[i]);
        }
        Singleton<WildMap.MapController>.GetInstance().AddBuildings(message.mapObjects);
    }

    /// <summary>
    /// Relays the completed tasks unchanged to every client.
    /// </summary>
    public void OnRequestTaskComplete(NetworkMessage msg)
    {
        TaskMessage message = msg.ReadMessage<TaskMessage>();
        Debug.Log("OnRequestTaskComplete " + message.questId[0] + "   " + message.taskId[0]);
        NetworkServer.SendToAll((short)CustomMsgType.ResponseTaskComplete, message);
    }

    /// <summary>
    /// Other clients apply the tasks through waitQuestInit, once the quest panel exists.
    /// </summary>
    public void OnResponseTaskComplete(NetworkMessage msg)
    {
        TaskMessage message = msg.ReadMessage<TaskMessage>();
        Debug.Log("OnResponseTaskComplete " + message.questId + "   " + message.taskId);

        if (message.connId == InfoConnId)
            return;
        StartCoroutine(waitQuestInit(message));
    }

    public void OnResponseAdditionalQuestData(NetworkMessage msg)
    {
        QuestSys.Transport.AdditionalQuestSystemDataMessage message = msg.ReadMessage<QuestSys.Transport.AdditionalQuestSystemDataMessage>();
        if (message.connId == InfoConnId)
            return;
        // Applied only on clients other than the sender.
        Singleton<QuestSystem>.GetInstance().SetSpecialQuestDataFromWorldBridge(message);
    }

    public void OnRequestNotifyEvent(NetworkMessage msg)
    {
        QuestSys.Transport.DependencyMessage message = msg.ReadMessage<QuestSys.Transport.DependencyMessage>();
        NetworkServer.SendToAll((short)CustomMsgType.ResponseNotifyEvent, message);
    }

    /// <summary>
    /// typeId is parsed into DependencyType, with NONE as the fallback when it does not parse.
    /// </summary>
    public void OnResponseNotifyEvent(NetworkMessage msg)
    {
        QuestSys.Transport.DependencyMessage message = msg.ReadMessage<QuestSys.Transport.DependencyMessage>();
        Debug.Log("OnResponseTaskCounterIncrement " + message.typeId.TryParseEnum<TaskDependency.DependencyType>(TaskDependency.DependencyType.NONE) + "   " + message.value);

        if (message.connId == InfoConnId)
            return;

        Singleton<QuestSystem>.GetInstance().IncrementCounterOutside(message.typeId.TryParseEnum<TaskDependency.DependencyType>(TaskDependency.DependencyType.NONE), message.value);
    }

    /// <summary>
    /// questId and taskId are parallel arrays, and each pair is completed. questItems entries are
    /// "name|count" text, so "Rope|3" becomes an Item named Rope with count 3; a non-empty array
    /// replaces all quest items, while a null or empty one leaves them as they are.
    /// </summary>
    IEnumerator waitQuestInit(TaskMessage message)
    {
        while (QuestPanelUI.Instance == null)
        {
            yield return YieldContainer.EndOfFrame;
        }
        for (int i = 0; i < message.questId.Length; i++)
        {
            Singleton<QuestSystem>.GetInstance().GetQuestById(message.questId[i]).GetTaskById(message.taskId[i]).CompleteWithoutCheckin(true);
        }
        if (message.questItems != null)
        {
            if (message.questItems.Length > 0)
            {
                Singleton<QuestSystem>.GetInstance().questItems.Clear();
                foreach (var item in message.questItems)
                {
                    string[] words = item.Split('|');
                    Item it = new Item(words[0]) { count = Convert.ToInt32(words[1]) };
                    Singleton<QuestSystem>.GetInstance().AddQuestItem(it);
                }
            }
        }
    }

    /// <summary>
    /// Replies only to the requesting connection, tagging the reply with the server's own
    /// InfoConnId.
    /// </summary>
    public void OnRequstActionState(NetworkMessage msg)
    {
        var content = msg.ReadMessage<StringMessage>();
        IntStringMessageWithConn ism = new IntStringMessageWithConn();
        ism.connId = InfoConnId;
        ism.stringValue = content.value;
        NetworkServer.SendToClient(msg.conn.connectionId, (short)CustomMsgType.DoorStateClient, ism);
    }

    /// <summary>
    /// Spawns with controller id 0, then hides the "player connecting" message.
    /// </summary>
    public void OnAddPlayer(NetworkMessage msg)
    {
        Debug.Log("OnAddPlayer");
        StringMessage message = msg.ReadMessage<StringMessage>();
        SpawnPlayer(message.value, msg.conn, 0);
        GUICanvasSoul.Instance.HideOtherPlayerConnectingMessage();
    }

    /// <summary>
    /// Hands the world seed to WorldBridge, or waits until the bridge exists.
    /// </summary>
    public void OnSendWorld(NetworkMessage msg)
    {
        Debug.Log($"SendWorld to: {msg.conn.connectionId} local connid: {LocalConnection.connectionId}");
        if (WorldBridge.instance)
        {
            WorldBridge.instance.GetWorldSeed(msg);
        }
        else
        {

            waitBridge(OnSendWorld, msg);
        }
    }

    public void OnChangeWeather(NetworkMessage netMsg)
    {
        if (WorldBridge.instance)
        {
            WorldBridge.instance.ChangeWeather(netMsg);
        }
        else
        {
            waitBridge(OnChangeWeather, netMsg);
        }

    }


    /// <summary>
    /// Copies the fields into a new message before broadcasting it to every client.
    /// </summary>
    public void OnStatChangeObjectRequest(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<ChangeStatMessage>();
        ChangeStatMessage obj = new ChangeStatMessage()
        {
            connId = message.connId,
            netId = message.netId,
            additionalValue = message.additionalValue,
            objectName = message.objectName,
            statName = message.statName,
            tilePos = message.tilePos
        };
        NetworkServer.SendToAll((short)CustomMsgType.ChangeObjectStatRequest, obj);
    }

    /// <summary>
    /// newConnId comes from the connection the message arrived on. The old key is dropped, the IP
    /// is stored under the new one, and the message is broadcast. Example: old id 3 arriving on
    /// connection 5 leaves connections without 3 and with 5 holding the IP.
    /// </summary>
    public void ServerReplaceConn(NetworkMessage mes)
    {
        var msg = mes.ReadMessage<ReplaceLobbyPlayer>();
        msg.newConnId = mes.conn.connectionId;

        connections.Remove(msg.oldConnId);
        if (!connections.ContainsKey(msg.newConnId))
        {
            connections.Add(msg.newConnId, msg.playerIp);
        }
        connections[msg.newConnId] = msg.playerIp;

        NetworkServer.SendToAll((short)CustomMsgType.PlayerLobbyReplacedClient, msg);
    }

    /// <summary>
    /// Applies the remap once the lobby list has entries.
    /// </summary>
    public void ReplaceConnectionForLobby(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<ReplaceLobbyPlayer>();
        StartCoroutine(waitLobbyList(message));
       

    }

    /// <summary>
    /// Waits until playersLobbyList has any entry, then renames the matching entry and this
    /// client's own InfoConnId and raises the event.
    /// </summary>
    IEnumerator waitLobbyList(ReplaceLobbyPlayer m)
    {
        while (playersLobbyList.Count == 0)
        {
            yield return null;
        }
        var player = playersLobbyList.Find(x => x.connId == m.oldConnId);
        if (player != null)
        {
            player.connId = m.newConnId;
        }
        if(InfoConnId == m.oldConnId)
        { InfoConnId = m.newConnId; }
        CallReplacedLobbyPlayer(m.oldConnId, m.newConnId);

    }

    /// <summary>
    /// Server side of a join: ignores the host's own announce and records the player, through event
    /// subscribers or in playersLobbyList. It stores the IP for RTT checks, updates match
    /// attributes and sends LobbyInfo only to the newcomer, then broadcasts the list's last entry
    /// as the added player. If the game is past the main menu, the newcomer is also told to load
    /// the world scene.
    /// </summary>
    public void CustomOnPlayerConnected(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<PlayerConnectedMessage>();
        if (netMsg.conn.connectionId == LocalConnection.connectionId)
            return;

        if (!CallOnPlayerConnected(message.playerName, netMsg.conn.connectionId))
        {
            // number is the list size before adding, so with two entries already present the
            // newcomer gets 2.
            var playerInfo = new PlayerInfo()
            {
                connId = netMsg.conn.connectionId,
                isReady = false,
                number = playersLobbyList.Count,
                playerName = message.playerName
            };
            playersLobbyList.Add(playerInfo);
        }
        if (!connections.ContainsKey(netMsg.conn.connectionId))
        {
            connections.Add(netMsg.conn.connectionId, message.playerIp);
        }
        connections[netMsg.conn.connectionId] = message.playerIp;
        UpdateMatchAttributes();

        var lobbyInfoMessage = new LobbyInfoMessage()
        {
            seed = World.seed,
            lobbyInfo = playersLobbyList.ToArray(),
            connId = netMsg.conn.connectionId,
            gameMode = (int)Profile.currentMode,
            friendlyFire = friendlyFire ? 1 : 0,
            startIndex = World.startIndex
        };
        NetworkServer.SendToClient(netMsg.conn.connectionId, (short)CustomMsgType.LobbyInfo, lobbyInfoMessage);

        var lobbyPlayerAddedMessage = new LobbyPlayerAddedMessage()
        {
            info = playersLobbyList[playersLobbyList.Count - 1]
        };
        NetworkServer.SendToAll((short)CustomMsgType.LobbyPlayerAdded, lobbyPlayerAddedMessage);
        if (SceneManager.GetActiveScene().name == OfflineScene)
            return;
        StringMessage sceneMesssage = new StringMessage() { value = Scenes.WorldGeneration };
        NetworkServer.SendToClient(netMsg.conn.connectionId, (short)CustomMsgType.CustomScene, sceneMesssage);
    }

    /// <summary>
    /// Relays the ready change to every client.
    /// </summary>
    public void PlayerReadyPressed(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<OnPlayerReadyMessage>();
        NetworkServer.SendToAll((short)CustomMsgType.OnPlayerReadyToClient, message);
    }

    public void OnRequestChatMessage(NetworkMessage netMsg)
    {
        NetworkServer.SendToAll((short)CustomMsgType.ChatMessageClient, netMsg.ReadMessage<ChatMessage>());
    }

    /// <summary>
    /// Passes the picked-up uid to the local transport.
    /// </summary>
    public void OnPickupClient(NetworkMessage msg)
    {
        var uid = msg.ReadMessage<UintMessage>().value;
        Debug.Log($"Got pickup response from the server, uid {uid}");
        localTransport.SendPickupResponse(uid);
    }

    /// <summary>
    /// The body is read only in the branch that has the bridge, so a deferred call reads it when it
    /// runs.
    /// </summary>
    public void OnObjectStatChanged(NetworkMessage msg)
    {
        if (WorldBridge.instance)
        {
            var message = msg.ReadMessage<ChangeStatMessage>();
            WorldBridge.instance.OnChangeObjectStat(message);
        }
        else
        {
            waitBridge(OnObjectStatChanged, msg);
        }
    }
    /// <summary>
    /// Ignores the host's own request; other connections are sent the world, or the request waits
    /// for the bridge.
    /// </summary>
    public void OnRequestWorld(NetworkMessage msg)
    {
        Debug.Log($"RequestWorld from: {msg.conn.connectionId} local connid: {LocalConnection.connectionId}");
        if (LocalConnection.connectionId == msg.conn.connectionId)
            return;
        Debug.Log($"RequestWorld from another player: {msg.conn.connectionId} local connid: {LocalConnection.connectionId}");
        if (WorldBridge.instance)
        {
            WorldBridge.instance.SendWorld(msg.conn.connectionId);
        }
        else
        {
            waitBridge(OnRequestWorld, msg);
        }
    }

    public void OnReceiveChunk(NetworkMessage msg)
    {
        WorldBridge.instance.GetWorldChunk(msg);
    }

    /// <summary>
    /// Marks the status Connected and stores InfoConnId and the world seed. If a local save has
    /// that seed, it is loaded and gets the host's friendly-fire flag; otherwise the host's game
    /// mode is applied. The start index, the roster and friendlyFire then follow the host.
    /// </summary>
    public void OnLobbyInfoReceived(NetworkMessage netMsg)
    {
        if (lobbyConnectionStatus != LobbyConnectionStatus.Connected)
        {
            lobbyConnectionStatus = LobbyConnectionStatus.Connected;
            LobbyConnectionStatusChanged(lobbyConnectionStatus);
        }

        LobbyInfoMessage message = netMsg.ReadMessage<LobbyInfoMessage>();
        InfoConnId = message.connId;
        World.seed = message.seed; //received world seed from other clients!


        if (Save.GetSaves().Find(x => x.seed == World.seed) != null)
        {
            Save.Load(Save.GetSaves().Find(x => x.seed == World.seed).name);
            Save.current.friendlyFire = message.friendlyFire == 1 ? true : false;
        }
        else
        {
            Profile.SetGameMode((GameMode)message.gameMode);
        }
        World.startIndex = message.startIndex;
        CallOnLobbyInfoReceieved(message.lobbyInfo);
        friendlyFire = message.friendlyFire == 1 ? true : false;
    }

    /// <summary>
    /// Updates the stored ready flag for any player, the local one included, but raises the event
    /// only for others.
    /// </summary>
    public void OnOtherPlayerReady(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<OnPlayerReadyMessage>();

        var info = playersLobbyList.FindIndex(x => x.connId == message.connId);
        if (info == -1)
        {
            return;
        }
        PlayerInfo read = playersLobbyList[info];
        read.SetReady(message.isReady);
		playersLobbyList[info] = read;
		if (InfoConnId == message.connId)
            return;
        CallReadyPressed(message.connId, message.isReady);
       
    }

    /// <summary>
    /// The host and the newly added client skip the broadcast, since both already hold that entry.
    /// </summary>
    public void LobbyPlayerAdded(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<LobbyPlayerAddedMessage>();
        if (message.info.connId == InfoConnId || isHost)
            return;
        if (!CallOnPlayerConnected(message.info.playerName, message.info.connId))
            playersLobbyList.Add(message.info);
    }

    /// <summary>
    /// No name is sent with a removal, so string.Empty is passed.
    /// </summary>
    public void LobbyPlayerRemoved(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<LobbyPlayerRemovedMessage>();
        CallOnPlayerDisconnected(string.Empty, message.connId);
    }

    /// <summary>
    /// Drops this client's own messages, which the server echoes back.
    /// </summary>
    public void OnChatMessage(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<ChatMessage>();
        if (message.senderConnId == InfoConnId)
            return;
        if (onChatMessage != null)
        {
            onChatMessage(message.senderConnId, message.textMessage);
        }
    }

    /// <summary>
    /// Replaces the whole local list with the server's copy and logs each entry.
    /// </summary>
    public void OnClientRecievedPlayerListMessage(NetworkMessage netMsg)
    {
        var playersListMessage = netMsg.ReadMessage<PlayerNamesMessage>();
        PlayersNames = playersListMessage.names.ToList();
        string logText = "Response player list: ";
        foreach (var player in PlayersNames)
        {
            logText += "\n" + player.ToString();
        }
        Debug.LogWarning(logText);
        OnPlayerListUpdated();
    }

    /// <summary>
    /// The host ignores its own broadcast, since it set HostGameStarted itself.
    /// </summary>
    public void OnHostStartGameMessage(NetworkMessage netMsg)
    {
        if (isHost)
            return;
        var boolMessage = netMsg.ReadMessage<BoolMessage>();
        HostGameStarted = boolMessage.value;
        Debug.LogWarning("Host is playing: " + HostGameStarted);
        OnHostStartGame();

    }

    /// <summary>
    /// Relays door or environment actions to every client.
    /// </summary>
    public void OnEnvActionServer(NetworkMessage netMsg)
    {
        NetworkServer.SendToAll((short)CustomMsgType.DoorStateClient, netMsg.ReadMessage<DoorMessage>());
    }

    /// <summary>
    /// The sender skips its own action, and others apply it through the bridge, waiting for it if
    /// needed.
    /// </summary>
    public void OnEnvActionClient(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<DoorMessage>();
        if (message.connId == InfoConnId)
            return;
        if (WorldBridge.instance)
        {
            WorldBridge.instance.OnEnvAction(message);
        }
        else
        {
            waitBridge(OnEnvActionClient, netMsg);
        }
    }

    /// <summary>
    /// Relays the build update to every client.
    /// </summary>
    public void OnRequestBuildUpdate(NetworkMessage netMsg)
    {
        NetworkServer.SendToAll((short)CustomMsgType.ResponseBuildUpdate, netMsg.ReadMessage<VectorStringIntMessage>());
    }

    public void OnResponseBuildUpdate(NetworkMessage netMsg)
    {
        if (WorldBridge.instance)
        {
            WorldBridge.instance.OnBuildUpdate(netMsg.ReadMessage<VectorStringIntMessage>());
        }
        else
        {
            waitBridge(OnResponseBuildUpdate, netMsg);
        }

    }
    /// <summary>
    /// Chosen matchmaking region; it drives host selection, the lobby region filter and which ping
    /// getCurrentServerPing returns.
    /// </summary>
    public MMRegion currentRegion;
	/// <summary>
	/// Stores the region and points matchmaking at that region's host on matchPort over HTTPS.
	/// </summary>
	public void ChangeMMHost(MMRegion region)
	{
        currentRegion = region;
		switch (region)
		{
			case MMRegion.AP:

                SetMatchHost(apHost, matchPort, true);
				break;
			case MMRegion.EU:

                SetMatchHost(euHost, matchPort, true);
				break;
			case MMRegion.US:

                SetMatchHost(usHost, matchPort, true);
				break;
            case MMRegion.AUTO:
                SetMatchHost(autoHost, matchPort, true);
                break;
        }
	}

    /// <summary>
    /// A null list means nothing to report. Otherwise each exception is logged, an error window is
    /// shown and Save.lastSave is cleared; this path does not disconnect.
    /// </summary>
    void SaveFail(List<Exception> excList)
    {
        if (excList == null)
        {
            return;
        }

        foreach(Exception exc in excList)
        {
            Debug.LogError(string.Format("SaveException! (Exc:{0}; Msg:{1}; Stask:{2})", exc, exc.Message, exc.StackTrace));
        }

        GUICanvasSoul.Instance.ShowExceptionWindow("Interface:SaveError:Title".T());
        Save.lastSave = false;
    }
    /// <summary>
    /// Leaves the session, returns to the main menu and unloads the scene databases.
    /// </summary>
    void SaveSuccess()
    {
        Disconnect();
        GUICanvasSoul.Instance.ChangeScene(Scenes.MainMenu, 0);
        Singleton<InitializeScene>.GetInstance().UnloadAllDataBases();
        Singleton<InitializeScene>.ShutDown();
    }

    /// <summary>
    /// Runs once, guarded by isQuitting. A dead player is resurrected, and one at the game end is
    /// returned to the start tile with blockSave cleared, before any save. It saves only with
    /// withSave, a local player and no quitTrigger; otherwise it goes straight to SaveSuccess.
    /// </summary>
    IEnumerator ClientDisconnect(bool withSave = true)
    {
        if (isQuitting)
            yield break;
        isQuitting = true;
        if (Player.local && Player.local.isDead)
        {
            Player.local.Resurrect();
        }
        if (Player.local && Player.local.gameEndReached)
        {
            Player.local.ReturnToStartTile(false);
            Save.current.blockSave = false;
        }
        if (withSave && Player.local && !quitTrigger)
        {
            yield return Save.Saving(SaveSuccess, SaveFail);
        }
        else
        {
            SaveSuccess();
        }
    }

    /// <summary>
    /// Broadcasts KickMessage for the connection; this method does not close it, and the kicked
    /// client leaves through OnKicked.
    /// </summary>
    public void Kick(int connId)
    {
        var connection = NetworkServer.connections.FirstOrDefault(c => c != null && c.connectionId == connId);
        if (connection != null)
        {
            var message = new LobbyPlayerRemovedMessage();
            message.connId = connection.connectionId;
            NetworkServer.SendToAll((short)CustomMsgType.KickMessage, message);
            Debug.LogWarning("Kicking player with id: " + connection.connectionId);
        }
        else
        {
            Debug.LogError("Cant find connection with id " + connId);
        }
    }

    /// <summary>
    /// Asks the server to spawn the named prefab; on the server it also marks the host's game as
    /// started and tells every client.
    /// </summary>
    public void CallPlayer(string name)
    {
        StringMessage message = new StringMessage();
        message.value = name;
        LocalConnection.Send((short)CustomMsgType.CustomAddPlayer, message);
        if (isServer)
        {
            HostGameStarted = true;
            SendHostStartGameMessage();
        }
    }
    /// <summary>
    /// Sets inGame after starting the scene change, so disconnect logic treats the session as
    /// in-game from here on.
    /// </summary>
    public void LaunchGame()
    {

        ServerChangeScene(Scenes.WorldGeneration);
        inGame = true;

    }

    /// <summary>
    /// A forced region returns itself; AUTO or any other value picks the lowest ping. Examples: eu
    /// 40, us 90, ap 120 gives EU; eu 100, us 60, ap 80 gives US; eu 100, us 90, ap 80 gives AP.
    /// </summary>
    private MMRegion CheckLobbyRegion()
    {
        switch (currentRegion)
        {

            case MMRegion.AP: // in cases of forced ap
                break;
            case MMRegion.EU:
                break;
            case MMRegion.US:
                break;
            default:
                if (euPing != -1 && euPing < usPing && euPing < apPing)
                {
                    return MMRegion.EU;
                }
                else if (usPing != -1 && usPing < apPing)
                {
                    return MMRegion.US;
                }
                else
                {
                    return MMRegion.AP;
                }
        }


        return currentRegion;
    }

    /// <summary>
    /// Waits for the matchmaker and the NAT helper, and for the facilitator either to connect or to
    /// fail, then creates the game, even after a failure.
    /// </summary>
    private IEnumerator waitMMforCreate(
    string roomName,
    string password,
    ResponseDelegate createDelegate,
    int gameMode,
    bool friendlyFire)
    {
        while (!matchMaker || !natHelper || (!natHelper.isConnectedToFacilitator && !natHelper.hasFailedToConnectToFacilitator))
        {
            yield return null;
        }
        Debug.Log("wait for create");
        CreateGame(roomName,
        password,
        createDelegate,
        gameMode,
        friendlyFire);
    }

    /// <summary>
    /// Waits for the facilitator connection and then for port forwarding to end; it only logs
    /// progress.
    /// </summary>
    private IEnumerator portMapping(MatchInfoSnapshot desc, string password)
    {
        while (!natHelper || !natHelper.isConnectedToFacilitator)
        {
            yield return null;
        }
        Debug.Log("nat helper connected to fazilitator");
        while (natHelper.isForwardingPort)
        {
            yield return null;
        }
        Debug.Log("forwarding port complete");
    }

    /// <summary>
    /// Same wait as waitMMforCreate, then joins the match by description.
    /// </summary>
    private IEnumerator waitMMWithoutSteam(MatchInfoSnapshot desc, string password, ResponseDelegate joinedDelegate)
    {
        while (!matchMaker || !natHelper || (!natHelper.isConnectedToFacilitator && !natHelper.hasFailedToConnectToFacilitator))
        {
            yield return null;
        }
        Debug.Log("wait for join");
        JoinGame(desc, password, joinedDelegate);
    }
    /// <summary>
    /// Same wait, then joins using the connection info.
    /// </summary>
    private IEnumerator waitMM(ConnInfo info, ResponseDelegate del)
    {
        while (!matchMaker || !natHelper || (!natHelper.isConnectedToFacilitator && !natHelper.hasFailedToConnectToFacilitator))
        {
            yield return null;
        }
        JoinGame(info, del);
    }


    /// <summary>
    /// Lists page 0 with up to 999 results under the name filter, without filtering out private
    /// matches, using elo target and domain 0.
    /// </summary>
    public void RefreshServerList(string nameFilter, NetworkMatch.DataResponseDelegate<List<MatchInfoSnapshot>> listDelegate, bool passwordProtected = true)
    {
        matchMaker.ListMatches(0, 999, nameFilter, false, 0, 0, listDelegate);
    }

    public void ServerSendMessage(short msgType, MessageBase msg)
    {
        NetworkServer.SendToAll(msgType, msg);
    }

    /// <summary>
    /// Does nothing without a server or client, and otherwise always leaves the Steam lobby. An
    /// in-game host with clients and no force only sets quitTrigger and broadcasts ServerQuit, and
    /// stays up until OnServerDisconnect forces the rest. Otherwise the host destroys its match or
    /// the client stops, the local player is removed, networking shuts down, instance is cleared
    /// and the object is destroyed.
    /// </summary>
    public void Disconnect(bool force = false)
    {
        if (!(NetworkServer.active || client != null)) { return; }
        if (!inGame)
        {
            if (lobbyConnectionStatus != LobbyConnectionStatus.Disconnected)
            {
                lobbyConnectionStatus = LobbyConnectionStatus.Disconnected;
                LobbyConnectionStatusChanged(lobbyConnectionStatus);
            }
        }

        SteamMatchmaking.LeaveLobby(m_Lobby);

        if (isHost && !force && inGame && connections.Count > 0)
        {
            quitTrigger = true;
            ServerSendMessage((short)CustomMsgType.ServerQuit, new CustomEmptyMessage());
        }
        else
        if (client != null)
        {
            if (isHost)
            {
                matchMaker.DestroyMatch(currentMatchIfo.networkId, 0, DestroyMatchCallback);
                StopHost();
            }
            else
            {
                StopClient();
            }
            Debug.Log("Removing local player object on disconnect");
            if (Player.local != null)
                Player.local.Remove();


            NetworkClient.ShutdownAll();
            StopMatchMaker();
            Shutdown();
            instance = null;

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Gives clients up to five seconds of unscaled time to leave after the ServerQuit broadcast,
    /// ending early when connections is empty.
    /// </summary>
    public IEnumerator WaitForClientsQuit()
    {
        if (!NetworkServer.active)
        {
            yield break;
        }
        quitTrigger = true;
        ServerSendMessage((short)CustomMsgType.ServerQuit, new CustomEmptyMessage());
        float startTime = Time.unscaledTime + 5f;

        yield return new WaitUntil(() => Time.unscaledTime > startTime || instance.connections.Count == 0);
    }

    void DestroyMatchCallback(bool success, string extInfo)
    {
        Debug.Log("Destroy match " + success + " ext info: " + extInfo);
    }

    public delegate void ResponseDelegate(bool result);
    public delegate void SimpleDelegate();
    public delegate void OnChatMessageDelegate(int netId, string message);
    public delegate void OnLobbyInfoReceivedDelegate(PlayerInfo[] info);
    public delegate void OnPlayerConnectedDelegate(string playerName, int connId);
    public delegate void OnReadyPressedDelegate(int connId, bool isReady);
    public delegate void ReplacedPlayerDelegate(int oldConnId, int newConnId);
    public delegate void SteamResponseDelegate(List<SteamLobbyInfo> lobbies);
    public delegate void StringDelegate(string value);

    /// <summary>
    /// Keeps only the ids DestroyMatch needs.
    /// </summary>
    public struct CustomMatchInfo
    {
        public NodeID nodeId;
        public NetworkID networkId;
    }

    /// <summary>
    /// Also runs for duplicates that Awake destroys, so listeners can be told even when the main
    /// instance lives on.
    /// </summary>
    private void OnDestroy()
    {
        OnMultiplayerManagerDestroyed();
    }

    /// <summary>
    /// Starts empty so OnDestroy can raise it without a null check.
    /// </summary>
    public static Action OnMultiplayerManagerDestroyed = () => { };
}
