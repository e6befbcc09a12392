// Stand-in for UnityEngine.Networking.NetworkManager (with NetworkStartPosition and NetworkMigrationManager): host, server and client start/stop and UNet's callbacks.
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        static readonly List<Transform> s_StartPositions = new List<Transform>();

        public static NetworkManager singleton;
        public static string networkSceneName = "";

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public bool dontDestroyOnLoad = true;
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        public int maxConnections = 4;
        public string matchHost = "mm.unet.unity3d.com";
        public int matchPort = 443;
        public NetworkMigrationManager migrationManager;
        public bool isNetworkActive;
        public NetworkMatch matchMaker;

        // Runtime state, which Unity does not serialize: a new component starts with no client and no match.
        struct RuntimeState
        {
            public NetworkClient client;
            public MatchInfo matchInfo;
        }

        RuntimeState m_State;
        ConnectionConfig m_ConnectionConfig;
        bool m_SceneChangePending;

        public NetworkClient client
        {
            get => m_State.client;
            set => m_State.client = value;
        }

        public MatchInfo matchInfo
        {
            get => m_State.matchInfo;
            set => m_State.matchInfo = value;
        }

        public ConnectionConfig connectionConfig => m_ConnectionConfig ?? (m_ConnectionConfig = new ConnectionConfig());

        public List<Transform> startPositions => s_StartPositions;

        public virtual void Awake()
        {
            InitializeSingleton();
        }

        void InitializeSingleton()
        {
            if (singleton != null && singleton == this) return;
            if (!dontDestroyOnLoad)
            {
                singleton = this;
                return;
            }
            if (singleton != null)
            {
                Debug.Log("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will not be used.");
                Destroy(gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public static void RegisterStartPosition(Transform start)
        {
            s_StartPositions.Add(start);
        }

        public static void UnRegisterStartPosition(Transform start)
        {
            s_StartPositions.Remove(start);
        }

        /// <summary>
        /// Always picks at random, unlike UNet, where playerSpawnMethod can pick round-robin.
        /// </summary>
        public Transform GetStartPosition()
        {
            s_StartPositions.RemoveAll(t => t == null);
            return s_StartPositions.Count == 0 ? null : s_StartPositions[Random.Range(0, s_StartPositions.Count)];
        }

        // Server and local client in this process: OnStartHost, OnStartServer, OnServerConnect and OnStartClient now,
        // OnClientConnect on the local client's first update (as in UNet).
        public virtual NetworkClient StartHost()
        {
            OnStartHost();
            if (!StartServer()) return null;
            networkAddress = "localhost";
            client = ClientScene.ConnectLocalServer();
            RegisterClientMessages(client);
            OnStartClient(client);
            return client;
        }

        public bool StartServer()
        {
            InitializeSingleton();
            OnStartServer();
            if (!NetworkServer.Listen(networkPort))
            {
                Debug.LogError("StartServer listen failed.");
                return false;
            }
            NetworkServer.RegisterHandler(MsgType.Connect, netMsg => OnServerConnect(netMsg.conn));
            NetworkServer.RegisterHandler(MsgType.Disconnect, netMsg => OnServerDisconnect(netMsg.conn));
            NetworkServer.RegisterHandler(MsgType.Ready, netMsg => OnServerReady(netMsg.conn));
            NetworkServer.RegisterHandler(MsgType.AddPlayer, OnServerAddPlayerMessageInternal);
            isNetworkActive = true;
            NetworkServer.SpawnObjects();
            return true;
        }

        public NetworkClient StartClient() => StartClient(null);

        // A client of another machine: the connection fails on the next update (see NetworkClient.Connect).
        public NetworkClient StartClient(MatchInfo info)
        {
            InitializeSingleton();
            matchInfo = info;
            if (info == null && string.IsNullOrEmpty(networkAddress))
            {
                Debug.LogError("Must set the Network Address field in the manager");
                return null;
            }
            isNetworkActive = true;
            client = new NetworkClient();
            RegisterClientMessages(client);
            if (info != null) client.Connect(info.address, info.port);
            else client.Connect(networkAddress, networkPort);
            OnStartClient(client);
            return client;
        }

        void RegisterClientMessages(NetworkClient c)
        {
            c.RegisterHandler(MsgType.Connect, netMsg => OnClientConnect(netMsg.conn));
            c.RegisterHandler(MsgType.Disconnect, netMsg => OnClientDisconnect(netMsg.conn));
            c.RegisterHandler(MsgType.NotReady, netMsg => ClientScene.SetNotReady());
            c.RegisterHandler(MsgType.Error, netMsg => OnClientError(netMsg.conn, netMsg.ReadMessage<IntegerMessage>().value));
        }

        void OnServerAddPlayerMessageInternal(NetworkMessage netMsg)
        {
            var msg = netMsg.ReadMessage<AddPlayerMessage>();
            if (msg.msgData != null) OnServerAddPlayer(netMsg.conn, msg.playerControllerId, new NetworkReader(msg.msgData));
            else OnServerAddPlayer(netMsg.conn, msg.playerControllerId);
        }

        public void StopHost()
        {
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            NetworkServer.Shutdown();
            StopMatchMaker();
            isNetworkActive = false;
        }

        public void StopClient()
        {
            isNetworkActive = false;
            if (client != null)
            {
                client.Disconnect();
                client.Shutdown();
                client = null;
            }
            StopMatchMaker();
            ClientScene.DestroyAllClientObjects();
        }

        public static void Shutdown()
        {
            if (singleton == null) return;
            s_StartPositions.Clear();
            singleton.StopHost();
            singleton = null;
        }

        public bool IsClientConnected() => client != null && client.isConnected;

        public void StartMatchMaker()
        {
            SetMatchHost(matchHost, matchPort, matchPort == 443);
        }

        public void StopMatchMaker()
        {
            if (matchMaker) Destroy(matchMaker);
            matchMaker = null;
            matchInfo = null;
        }

        public void SetMatchHost(string newHost, int port, bool https)
        {
            if (matchMaker == null) matchMaker = gameObject.AddComponent<NetworkMatch>();
            if (newHost == "127.0.0.1") newHost = "localhost";
            newHost = newHost.Replace("http://", "").Replace("https://", "");
            matchHost = newHost;
            matchPort = port;
            matchMaker.baseUri = new Uri((https ? "https://" : "http://") + matchHost + ":" + matchPort);
        }

        // Loads the scene now; the server spawns its objects and the callbacks run on the next network update, after the
        // clients have handled their NotReady message.
        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                Debug.LogError("ServerChangeScene empty scene name");
                return;
            }
            NetworkServer.SetAllClientsNotReady();
            networkSceneName = newSceneName;
            s_StartPositions.Clear();
            SceneManager.LoadScene(newSceneName);
            m_SceneChangePending = true;
        }

        internal void UpdateScene()
        {
            if (!m_SceneChangePending) return;
            m_SceneChangePending = false;
            if (NetworkServer.active)
            {
                NetworkServer.SpawnObjects();
                OnServerSceneChanged(networkSceneName);
            }
            if (IsClientConnected()) OnClientSceneChanged(client.connection);
        }

        public virtual void OnStartHost()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient(NetworkClient client)
        {
        }

        public virtual void OnServerConnect(NetworkConnection conn)
        {
        }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayersForConnection(conn);
            if (conn.lastError != NetworkError.Ok) Debug.LogError("ServerDisconnected due to error: " + conn.lastError);
        }

        public virtual void OnServerReady(NetworkConnection conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId, NetworkReader extraMessageReader)
        {
            OnServerAddPlayerInternal(conn, playerControllerId);
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            OnServerAddPlayerInternal(conn, playerControllerId);
        }

        void OnServerAddPlayerInternal(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
                return;
            }
            PlayerController existing = conn.GetPlayerController(playerControllerId);
            if (existing != null && existing.gameObject != null)
            {
                Debug.LogError("There is already a player at that playerControllerId for this connections.");
                return;
            }
            Transform start = GetStartPosition();
            GameObject player = start != null
                ? Instantiate(playerPrefab, start.position, start.rotation)
                : Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        public virtual void OnServerSceneChanged(string sceneName)
        {
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            if (autoCreatePlayer) ClientScene.AddPlayer(0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
            if (conn.lastError != NetworkError.Ok) Debug.LogError("ClientDisconnected due to error: " + conn.lastError);
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode)
        {
        }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            if (autoCreatePlayer && !ClientScene.localPlayers.Exists(p => p.gameObject != null)) ClientScene.AddPlayer(0);
        }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success) return;
            this.matchInfo = matchInfo;
            StartHost();
        }

        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartClient(matchInfo);
        }

        public virtual void OnSetMatchAttributes(bool success, string extendedInfo)
        {
        }
    }

    public class NetworkStartPosition : MonoBehaviour
    {
        void Awake()
        {
            NetworkManager.RegisterStartPosition(transform);
        }

        void OnDestroy()
        {
            NetworkManager.UnRegisterStartPosition(transform);
        }
    }

    // Host migration is not rebuilt: with no other peer there is no peer list to send.
    public class NetworkMigrationManager : MonoBehaviour
    {
        public void SendPeerInfo()
        {
        }
    }
}
