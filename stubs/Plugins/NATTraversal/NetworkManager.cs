// Stand-in for NATTraversal.NetworkManager (NAT Traversal plug-in): UNet's NetworkManager with no punch-through or relay; addresses are this machine's.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace NATTraversal
{
    public class NetworkManager : UnityEngine.Networking.NetworkManager
    {
        public NATHelper natHelper;
        public string externalIP = "127.0.0.1";
        public string hostInternalIP = "127.0.0.1";
        public string hostInternalIPv6 = "::1";
        public ulong matchID;
        [NonSerialized] public NetworkClient directClient;
        [NonSerialized] public NetworkClient punchthroughClient;
        [NonSerialized] public NetworkClient relayClient;
        public Dictionary<NetworkConnection, ConnectionInfoMessage> connectionInfoByConnection = new Dictionary<NetworkConnection, ConnectionInfoMessage>();
        public List<ulong> connectedClientGUIDs = new List<ulong>();

        public int numClients
        {
            get
            {
                int count = 0;
                foreach (NetworkConnection conn in NetworkServer.connections)
                {
                    if (conn != null) count++;
                }
                return count;
            }
        }

        public int maxClients => maxConnections;

        public override void Awake()
        {
            base.Awake();
            natHelper = GetComponent<NATHelper>();
            if (!natHelper) natHelper = gameObject.AddComponent<NATHelper>();
            if (!matchMaker) StartMatchMaker();
        }

        // Registers the handler on every client this manager runs.
        public void RegisterHandlerClient(short msgType, NetworkMessageDelegate handler)
        {
            foreach (NetworkClient c in new[] { client, directClient, punchthroughClient, relayClient })
            {
                if (c != null) c.RegisterHandler(msgType, handler);
            }
        }

        // Another connection of the same client (same GUID) over one of the given connection types, or null.
        public NetworkConnection checkForAnotherConnectionFromTheSameClient(NetworkConnection conn, ConnectionType connectionTypes)
        {
            ConnectionInfoMessage info;
            if (conn == null || !connectionInfoByConnection.TryGetValue(conn, out info)) return null;
            foreach (KeyValuePair<NetworkConnection, ConnectionInfoMessage> other in connectionInfoByConnection)
            {
                if (other.Key != conn && other.Value.clientGUID == info.clientGUID && (other.Value.connectionType & connectionTypes) != 0) return other.Key;
            }
            return null;
        }

        // Moves the players of oldConnection to newConnection.
        public void replaceConnection(NetworkConnection oldConnection, NetworkConnection newConnection)
        {
            foreach (PlayerController player in oldConnection.playerControllers.ToArray())
            {
                if (player.IsValid && player.gameObject) NetworkServer.ReplacePlayerForConnection(newConnection, player.gameObject, player.playerControllerId);
            }
            oldConnection.playerControllers.Clear();
        }

        public virtual void OnConnectionReplacedServer(NetworkConnection oldConnection, NetworkConnection newConnection)
        {
        }

        public virtual void OnConnectionReplacedClient(NetworkConnection oldConnection, NetworkConnection newConnection)
        {
        }

        // Lists the match while it has room (needs a match on the matchmaker, so nothing happens without one).
        public void UpdateMatchAttributes()
        {
            if (!matchMaker || matchInfo == null || !NetworkServer.active) return;
            matchMaker.SetMatchAttributes(matchInfo.networkId, numClients < maxClients, matchInfo.domain, OnSetMatchAttributes);
        }
    }
}
