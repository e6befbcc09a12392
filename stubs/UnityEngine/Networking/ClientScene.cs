// Stand-in for UnityEngine.Networking.ClientScene: the client's ready connection, local players and spawned objects; delivers RPCs.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class ClientScene
    {
        static readonly List<PlayerController> s_LocalPlayers = new List<PlayerController>();
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        static NetworkConnection s_ReadyConnection;
        static bool s_IsReady;

        public static List<PlayerController> localPlayers => s_LocalPlayers;

        public static NetworkConnection readyConnection => s_ReadyConnection;

        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects => s_Objects;

        public static bool Ready(NetworkConnection conn)
        {
            if (s_IsReady)
            {
                Debug.LogError("A connection has already been set as ready. There can only be one.");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("Ready() called with invalid connection object: conn=null");
                return false;
            }
            conn.Send(MsgType.Ready, new EmptyMessage());
            s_IsReady = true;
            s_ReadyConnection = conn;
            s_ReadyConnection.isReady = true;
            return true;
        }

        public static bool AddPlayer(short playerControllerId) => AddPlayer(null, playerControllerId, null);

        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId) => AddPlayer(readyConn, playerControllerId, null);

        // Sends MsgType.AddPlayer on the ready connection; extraMessage reaches NetworkManager.OnServerAddPlayer as a reader.
        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId, MessageBase extraMessage)
        {
            if (playerControllerId < 0 || playerControllerId > 32)
            {
                Debug.LogError("ClientScene::AddPlayer: playerControllerId of " + playerControllerId + " is out of range");
                return false;
            }
            while (playerControllerId >= s_LocalPlayers.Count) s_LocalPlayers.Add(new PlayerController());
            if (readyConn == null)
            {
                if (!s_IsReady)
                {
                    Debug.LogError("Must call AddPlayer() with a connection the first time to become ready.");
                    return false;
                }
            }
            else
            {
                s_IsReady = true;
                s_ReadyConnection = readyConn;
            }
            PlayerController existing = s_ReadyConnection.GetPlayerController(playerControllerId);
            if (existing != null && existing.gameObject != null)
            {
                Debug.LogError("ClientScene::AddPlayer: playerControllerId of " + playerControllerId + " already in use.");
                return false;
            }
            var msg = new AddPlayerMessage { playerControllerId = playerControllerId };
            if (extraMessage != null)
            {
                var writer = new NetworkWriter();
                extraMessage.Serialize(writer);
                msg.msgData = writer.ToArray();
            }
            s_ReadyConnection.Send(MsgType.AddPlayer, msg);
            return true;
        }

        internal static void SetNotReady()
        {
            s_IsReady = false;
        }

        internal static NetworkClient ConnectLocalServer()
        {
            var client = new LocalClient();
            NetworkServer.ActivateLocalClientScene();
            client.InternalConnectLocalServer();
            return client;
        }

        internal static void RegisterSystemHandlers(NetworkClient client)
        {
            client.m_Handlers[MsgType.Rpc] = OnRPCMessage;
        }

        internal static void SetLocalObject(NetworkInstanceId netId, NetworkIdentity uv)
        {
            s_Objects[netId] = uv;
        }

        internal static void InternalAddPlayer(PlayerController player)
        {
            while (player.playerControllerId >= s_LocalPlayers.Count) s_LocalPlayers.Add(new PlayerController());
            s_LocalPlayers[player.playerControllerId] = player;
            s_ReadyConnection?.SetPlayerController(player);
        }

        internal static void HandleClientDisconnect(NetworkConnection conn)
        {
            if (s_ReadyConnection != conn || !s_IsReady) return;
            s_IsReady = false;
            s_ReadyConnection = null;
        }

        // Client objects go away with the client: spawned prefabs are destroyed, scene objects are left unspawned.
        internal static void DestroyAllClientObjects()
        {
            foreach (NetworkIdentity uv in new List<NetworkIdentity>(s_Objects.Values))
            {
                if (!uv) continue;
                if (uv.m_IsSceneObject) uv.ResetState();
                else Object.Destroy(uv.gameObject);
            }
            s_Objects.Clear();
        }

        internal static void Shutdown()
        {
            s_Objects.Clear();
            s_LocalPlayers.Clear();
            s_ReadyConnection = null;
            s_IsReady = false;
        }

        // An RPC from the server: rpcHash and netId, then the arguments the registered CmdDelegate reads.
        static void OnRPCMessage(NetworkMessage netMsg)
        {
            int rpcHash = (int)netMsg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            NetworkIdentity uv;
            if (s_Objects.TryGetValue(netId, out uv) && uv) uv.HandleRPC(rpcHash, netMsg.reader);
            else Debug.LogWarning("Could not find target object with netId:" + netId + " for RPC call " + rpcHash);
        }
    }
}
