// Stand-in for UnityEngine.Networking.NetworkServer: the in-process server; its only client is the host's local client (connection 0).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public sealed class NetworkServer
    {
        static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        static readonly List<NetworkConnection> s_LocalConnections = new List<NetworkConnection>();
        static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        static ULocalConnectionToClient s_LocalConnection;

        NetworkServer()
        {
        }

        public static bool active { get; private set; }

        public static bool localClientActive { get; private set; }

        public static ReadOnlyCollection<NetworkConnection> connections => s_Connections.AsReadOnly();

        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects => s_Objects;

        /// <summary>
        /// No socket is opened and serverPort is ignored, unlike UNet, whose Listen binds that
        /// port; here the only client is the host's local one.
        /// </summary>
        public static bool Listen(int serverPort)
        {
            s_Handlers[MsgType.Ready] = netMsg => SetClientReady(netMsg.conn);
            s_Handlers[MsgType.Command] = OnCommandMessage;
            active = true;
            NetworkUpdater.Ensure();
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            if (msgType <= MsgType.InternalHighest)
            {
                Debug.LogError("RegisterHandler: Cannot replace system message handler " + msgType);
                return;
            }
            s_Handlers[msgType] = handler;
        }

        // Stops the server; spawned objects lose their netId and roles (they stay in the scene).
        public static void Shutdown()
        {
            s_LocalConnection?.Disconnect();
            s_LocalConnection = null;
            s_Connections.Clear();
            s_LocalConnections.Clear();
            s_Handlers.Clear();
            foreach (NetworkIdentity uv in new List<NetworkIdentity>(s_Objects.Values))
            {
                if (uv) uv.ResetState();
            }
            s_Objects.Clear();
            active = false;
            localClientActive = false;
        }

        // Shutdown, and netIds count from 1 again (for tests that start a fresh session).
        public static void Reset()
        {
            Shutdown();
            NetworkIdentity.ResetNextNetworkId();
        }

        internal static int AddLocalClient(LocalClient localClient)
        {
            if (s_LocalConnections.Count != 0)
            {
                Debug.LogError("Local Connection already exists");
                return -1;
            }
            s_LocalConnection = new ULocalConnectionToClient(localClient) { connectionId = 0 };
            s_LocalConnection.SetHandlers(s_Handlers);
            if (s_Connections.Count == 0) s_Connections.Add(null);
            s_Connections[0] = s_LocalConnection;
            s_LocalConnections.Add(s_LocalConnection);
            s_LocalConnection.InvokeHandlerNoData(MsgType.Connect);
            return 0;
        }

        internal static void RemoveLocalClient()
        {
            if (s_LocalConnection == null) return;
            s_LocalConnections.Remove(s_LocalConnection);
            if (s_Connections.Count > 0 && s_Connections[0] == s_LocalConnection) s_Connections[0] = null;
            s_LocalConnection = null;
            localClientActive = false;
        }

        // The local client's scene is the server's: objects spawned so far start as client objects too.
        internal static void ActivateLocalClientScene()
        {
            if (localClientActive) return;
            localClientActive = true;
            foreach (NetworkIdentity uv in new List<NetworkIdentity>(s_Objects.Values))
            {
                if (uv && !uv.isClient)
                {
                    ClientScene.SetLocalObject(uv.netId, uv);
                    uv.OnStartClient();
                }
            }
        }

        internal static bool InvokeBytesOnServer(byte[] buffer, int numBytes, int channelId)
        {
            if (s_LocalConnection != null && s_LocalConnection.HandleBytes(buffer, numBytes, channelId)) return true;
            short msgType = numBytes >= 4 ? (short)(buffer[2] | buffer[3] << 8) : (short)0;
            Debug.LogError("Local invoke: Failed to find local connection to invoke handler on [connectionId=0] for MsgId:" + msgType);
            return false;
        }

        public static bool SendToAll(short msgType, MessageBase msg)
        {
            bool result = true;
            foreach (NetworkConnection conn in s_Connections.ToArray())
            {
                if (conn != null) result &= conn.Send(msgType, msg);
            }
            return result;
        }

        public static void SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            if (connectionId >= 0 && connectionId < s_Connections.Count && s_Connections[connectionId] != null)
            {
                s_Connections[connectionId].Send(msgType, msg);
                return;
            }
            Debug.LogError("Failed to send message to connection ID '" + connectionId + ", not found in connection list");
        }

        internal static void SendWriterToReady(GameObject contextObj, NetworkWriter writer, int channelId)
        {
            byte[] bytes = writer.ToArray();
            if (bytes.Length > short.MaxValue) throw new Exception("NetworkWriter used buffer is too big!");
            NetworkIdentity uv = contextObj.GetComponent<NetworkIdentity>();
            if (uv == null || uv.observers == null)
            {
                Debug.LogWarning("SendBytesToReady object " + contextObj + " has not been spawned");
                return;
            }
            foreach (NetworkConnection conn in new List<NetworkConnection>(uv.observers))
            {
                if (conn.isReady) conn.SendBytes(bytes, bytes.Length, channelId);
            }
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity uv;
            return s_Objects.TryGetValue(netId, out uv) && uv ? uv.gameObject : null;
        }

        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity uv = obj.GetComponent<NetworkIdentity>();
            if (uv == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            uv.OnStartServer(false);
            uv.RebuildObservers(true);
        }

        // Spawns every active object with a NetworkIdentity that has no netId yet; the server owns them.
        public static bool SpawnObjects()
        {
            if (!active) return true;
            foreach (NetworkIdentity uv in Object.FindObjectsOfType<NetworkIdentity>())
            {
                if (!uv.netId.IsEmpty()) continue;
                uv.m_IsSceneObject = true;
                Spawn(uv.gameObject);
                uv.ForceAuthority(true);
            }
            return true;
        }

        public static void Destroy(GameObject obj)
        {
            NetworkIdentity uv = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (uv != null) DestroyObject(uv, true);
        }

        internal static void DestroyObject(NetworkIdentity uv, bool destroyServerObject)
        {
            NetworkIdentity registered;
            if (s_Objects.TryGetValue(uv.netId, out registered) && registered == uv)
            {
                s_Objects.Remove(uv.netId);
                uv.clientAuthorityOwner?.RemoveOwnedObject(uv);
                uv.ClearObservers();
                if (NetworkClient.active && localClientActive)
                {
                    uv.OnNetworkDestroy();
                    ClientScene.SetLocalObject(uv.netId, null);
                }
            }
            if (destroyServerObject) Object.Destroy(uv.gameObject);
        }

        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            if (conn.playerControllers.Count == 0) return;
            if (conn.clientOwnedObjects != null)
            {
                foreach (NetworkInstanceId netId in new List<NetworkInstanceId>(conn.clientOwnedObjects))
                {
                    GameObject obj = FindLocalObject(netId);
                    if (obj != null) Destroy(obj);
                }
            }
            foreach (PlayerController player in conn.playerControllers)
            {
                if (player.IsValid && player.unetView != null) DestroyObject(player.unetView, true);
                player.gameObject = null;
            }
            conn.playerControllers.Clear();
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity uv = player.GetComponent<NetworkIdentity>();
            if (uv == null)
            {
                Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            if (playerControllerId < 0 || playerControllerId > 32)
            {
                Debug.LogError("playerControllerId of " + playerControllerId + " is out of range");
                return false;
            }
            PlayerController old = conn.GetPlayerController(playerControllerId);
            if (old != null && old.gameObject != null)
            {
                Debug.LogError("AddPlayer: player object already exists for playerControllerId of " + playerControllerId);
                return false;
            }
            var controller = new PlayerController(player, playerControllerId);
            conn.SetPlayerController(controller);
            uv.SetConnectionToClient(conn);
            SetClientReady(conn);
            if (conn is ULocalConnectionToClient local)
            {
                if (uv.netId.IsEmpty()) uv.OnStartServer(true);
                uv.RebuildObservers(true);
                local.localClient.AddLocalPlayer(controller);
                uv.SetClientOwner(conn);
                uv.ForceAuthority(true);
                uv.SetLocalPlayer();
                return true;
            }
            Spawn(player);
            if (uv.localPlayerAuthority) uv.SetClientOwner(conn);
            return true;
        }

        /// <summary>
        /// Unlike UNet, this stub neither spawns the new player nor sends anything to its client,
        /// and it does not range-check playerControllerId. It only records the controller and the
        /// owner.
        /// </summary>
        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity uv = player.GetComponent<NetworkIdentity>();
            if (uv == null)
            {
                Debug.LogError("ReplacePlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            conn.SetPlayerController(new PlayerController(player, playerControllerId));
            uv.SetConnectionToClient(conn);
            uv.SetClientOwner(conn);
            return true;
        }

        public static void SetClientReady(NetworkConnection conn)
        {
            if (conn.isReady) return;
            conn.isReady = true;
            if (!(conn is ULocalConnectionToClient)) return;
            foreach (NetworkIdentity uv in new List<NetworkIdentity>(s_Objects.Values))
            {
                if (!uv) continue;
                uv.AddObserver(conn);
                if (!uv.isClient) uv.OnStartClient();
            }
        }

        public static void SetAllClientsNotReady()
        {
            foreach (NetworkConnection conn in s_Connections.ToArray())
            {
                if (conn == null || !conn.isReady) continue;
                conn.isReady = false;
                foreach (NetworkIdentity uv in s_Objects.Values)
                {
                    if (uv) uv.RemoveObserver(conn);
                }
                conn.Send(MsgType.NotReady, new EmptyMessage());
            }
        }

        // A command from a client: cmdHash and netId, then the arguments its CmdDelegate reads. Only the owner may send it.
        static void OnCommandMessage(NetworkMessage netMsg)
        {
            int cmdHash = (int)netMsg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            NetworkIdentity uv;
            if (!s_Objects.TryGetValue(netId, out uv) || !uv)
            {
                Debug.LogWarning("Instance not found when handling Command message [netId=" + netId + "]");
                return;
            }
            bool owner = netMsg.conn.playerControllers.Exists(p => p.unetView != null && p.unetView.netId == netId);
            if (!owner && uv.clientAuthorityOwner != netMsg.conn)
            {
                Debug.LogWarning("Command for object without authority [netId=" + netId + "]");
                return;
            }
            uv.HandleCommand(cmdHash, netMsg.reader);
        }
    }
}
