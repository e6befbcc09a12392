// Stand-in for UnityEngine.Networking.NetworkClient: the host's local client works in-process; a connection to another machine fails as with no network.
using System;
using System.Collections.Generic;
using System.Net;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        internal enum ConnectState
        {
            None,
            Connecting,
            Connected,
            Disconnected
        }

        static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();

        internal readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal NetworkConnection m_Connection;
        internal ConnectState m_AsyncConnect = ConnectState.None;
        NetworkError m_ConnectError;

        public NetworkClient()
        {
            s_Clients.Add(this);
            NetworkUpdater.Ensure();
        }

        public static List<NetworkClient> allClients => s_Clients;

        public static bool active { get; private set; }

        public NetworkConnection connection => m_Connection;

        public bool isConnected => m_AsyncConnect == ConnectState.Connected;

        internal static void SetActive(bool state)
        {
            active = state;
        }

        // There is no other machine to reach: an address fails on the next update, a host name with a DNS failure
        // (OnClientError), an IP address with a timeout and a disconnect (OnClientDisconnect).
        public void Connect(string serverIp, int serverPort)
        {
            m_Connection = new NetworkConnection { connectionId = 1 };
            m_Connection.SetHandlers(m_Handlers);
            SetActive(true);
            ClientScene.RegisterSystemHandlers(this);
            IPAddress ip;
            m_ConnectError = IPAddress.TryParse(serverIp, out ip) || serverIp == "localhost" ? NetworkError.Timeout : NetworkError.DNSFailure;
            m_AsyncConnect = ConnectState.Connecting;
        }

        internal virtual void Update()
        {
            if (m_AsyncConnect != ConnectState.Connecting) return;
            m_AsyncConnect = ConnectState.Disconnected;
            m_Connection.lastError = m_ConnectError;
            if (m_ConnectError == NetworkError.DNSFailure)
            {
                var writer = new NetworkWriter();
                new IntegerMessage { value = (int)m_ConnectError }.Serialize(writer);
                m_Connection.InvokeHandler(MsgType.Error, new NetworkReader(writer), 0);
                return;
            }
            ClientScene.HandleClientDisconnect(m_Connection);
            m_Connection.InvokeHandlerNoData(MsgType.Disconnect);
        }

        internal static void UpdateClients()
        {
            foreach (NetworkClient client in s_Clients.ToArray())
            {
                if (s_Clients.Contains(client)) client.Update();
            }
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            if (msgType <= MsgType.InternalHighest)
            {
                Debug.LogError("RegisterHandler: Cannot replace system message handler " + msgType);
                return;
            }
            m_Handlers[msgType] = handler;
        }

        public virtual void Disconnect()
        {
            m_AsyncConnect = ConnectState.Disconnected;
            ClientScene.HandleClientDisconnect(m_Connection);
            if (m_Connection == null) return;
            m_Connection.Disconnect();
            m_Connection = null;
        }

        public void Shutdown()
        {
            s_Clients.Remove(this);
            if (s_Clients.Count == 0) SetActive(false);
        }

        public static void ShutdownAll()
        {
            while (s_Clients.Count != 0) s_Clients[0].Shutdown();
            SetActive(false);
            ClientScene.Shutdown();
        }

        // Round-trip time in milliseconds: the local client has no transport in between.
        public int GetRTT() => 0;

        public Dictionary<short, NetworkConnection.PacketStat> GetConnectionStats() => m_Connection?.packetStats;

        public void ResetConnectionStats()
        {
            m_Connection?.packetStats.Clear();
        }

        public static Dictionary<short, NetworkConnection.PacketStat> GetTotalConnectionStats()
        {
            var stats = new Dictionary<short, NetworkConnection.PacketStat>();
            foreach (NetworkClient client in s_Clients)
            {
                Dictionary<short, NetworkConnection.PacketStat> clientStats = client.GetConnectionStats();
                if (clientStats == null) continue;
                foreach (NetworkConnection.PacketStat s in clientStats.Values)
                {
                    NetworkConnection.PacketStat total;
                    if (stats.TryGetValue(s.msgType, out total))
                    {
                        total.count += s.count;
                        total.bytes += s.bytes;
                    }
                    else
                    {
                        stats[s.msgType] = new NetworkConnection.PacketStat(s);
                    }
                }
            }
            return stats;
        }
    }

    // The host's client: it shares the server's objects; messages from the server are queued and handled on its next update.
    internal sealed class LocalClient : NetworkClient
    {
        readonly List<KeyValuePair<byte[], int>> m_InternalMsgs = new List<KeyValuePair<byte[], int>>();
        bool m_Connected;

        internal void InternalConnectLocalServer()
        {
            m_Connection = new ULocalConnectionToServer();
            m_Connection.SetHandlers(m_Handlers);
            m_Connection.connectionId = NetworkServer.AddLocalClient(this);
            m_AsyncConnect = ConnectState.Connected;
            SetActive(true);
            ClientScene.RegisterSystemHandlers(this);
            PostInternalMessage(MsgType.Connect);
            m_Connected = true;
        }

        public override void Disconnect()
        {
            ClientScene.HandleClientDisconnect(m_Connection);
            if (m_Connected)
            {
                PostInternalMessage(MsgType.Disconnect);
                m_Connected = false;
            }
            m_AsyncConnect = ConnectState.Disconnected;
            NetworkServer.RemoveLocalClient();
        }

        internal override void Update()
        {
            if (m_InternalMsgs.Count == 0) return;
            KeyValuePair<byte[], int>[] batch = m_InternalMsgs.ToArray();
            m_InternalMsgs.Clear();
            foreach (KeyValuePair<byte[], int> msg in batch)
            {
                try
                {
                    m_Connection.HandleBytes(msg.Key, msg.Key.Length, msg.Value);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal void PostInternalMessage(byte[] buffer, int numBytes, int channelId)
        {
            var copy = new byte[numBytes];
            Array.Copy(buffer, copy, numBytes);
            m_InternalMsgs.Add(new KeyValuePair<byte[], int>(copy, channelId));
        }

        void PostInternalMessage(short msgType)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(msgType);
            writer.FinishMessage();
            PostInternalMessage(writer.AsArray(), writer.Length, Channels.DefaultReliable);
        }

        internal void AddLocalPlayer(PlayerController localPlayer)
        {
            m_Connection.isReady = true;
            m_Connection.SetPlayerController(localPlayer);
            if (localPlayer.unetView != null) ClientScene.SetLocalObject(localPlayer.unetView.netId, localPlayer.unetView);
            ClientScene.InternalAddPlayer(localPlayer);
        }
    }

    // Runs UNet's per-frame work (the local client's queue, a finished scene change) from the engine loop.
    internal sealed class NetworkUpdater : MonoBehaviour
    {
        static NetworkUpdater s_Instance;

        internal static void Ensure()
        {
            if (s_Instance && EngineLoop.Behaviours.Contains(s_Instance)) return;
            var go = new GameObject("UNetUpdater");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<NetworkUpdater>();
        }

        void Update()
        {
            NetworkClient.UpdateClients();
            if (NetworkManager.singleton) NetworkManager.singleton.UpdateScene();
        }
    }
}
