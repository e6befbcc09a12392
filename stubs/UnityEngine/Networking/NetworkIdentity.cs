// Stand-in for UnityEngine.Networking.NetworkIdentity: netId, roles and observers of a networked object; routes commands and RPCs to its behaviours.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        static uint s_NextNetworkId = 1;

        [SerializeField] bool m_LocalPlayerAuthority;

        bool m_IsClient;
        bool m_IsServer;
        bool m_HasAuthority;
        bool m_IsLocalPlayer;
        internal bool m_IsSceneObject;
        NetworkInstanceId m_NetId;
        NetworkConnection m_ConnectionToClient;
        NetworkConnection m_ClientAuthorityOwner;
        List<NetworkConnection> m_Observers;

        public bool isClient => m_IsClient;

        public bool isServer => m_IsServer && NetworkServer.active;

        public bool hasAuthority => m_HasAuthority;

        public bool isLocalPlayer => m_IsLocalPlayer;

        public NetworkInstanceId netId => m_NetId;

        public NetworkConnection connectionToClient => m_ConnectionToClient;

        public NetworkConnection clientAuthorityOwner => m_ClientAuthorityOwner;

        public bool localPlayerAuthority
        {
            get => m_LocalPlayerAuthority;
            set => m_LocalPlayerAuthority = value;
        }

        public ReadOnlyCollection<NetworkConnection> observers => m_Observers?.AsReadOnly();

        internal static void ResetNextNetworkId()
        {
            s_NextNetworkId = 1;
        }

        NetworkBehaviour[] Behaviours => GetComponents<NetworkBehaviour>();

        internal void ResetState()
        {
            m_IsServer = false;
            m_IsClient = false;
            m_HasAuthority = false;
            m_IsLocalPlayer = false;
            m_NetId = NetworkInstanceId.Zero;
            m_ConnectionToClient = null;
            m_ClientAuthorityOwner = null;
            m_Observers = null;
        }

        void ForEachBehaviour(string what, Action<NetworkBehaviour> call)
        {
            foreach (NetworkBehaviour comp in Behaviours)
            {
                try
                {
                    call(comp);
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception in " + what + ":" + e.Message + " " + e.StackTrace);
                }
            }
        }

        internal void OnStartServer(bool allowNonZeroNetId)
        {
            if (m_IsServer) return;
            m_IsServer = true;
            m_HasAuthority = !m_LocalPlayerAuthority;
            m_Observers = new List<NetworkConnection>();
            if (m_NetId.IsEmpty())
            {
                m_NetId = new NetworkInstanceId(s_NextNetworkId++);
            }
            else if (!allowNonZeroNetId)
            {
                Debug.LogError("Object has non-zero netId " + netId + " for " + gameObject);
                return;
            }
            NetworkServer.objects[m_NetId] = this;
            ForEachBehaviour("OnStartServer", c => c.OnStartServer());
            if (NetworkClient.active && NetworkServer.localClientActive)
            {
                ClientScene.SetLocalObject(m_NetId, this);
                OnStartClient();
            }
            if (m_HasAuthority) OnStartAuthority();
        }

        internal void OnStartClient()
        {
            m_IsClient = true;
            ForEachBehaviour("OnStartClient", c => c.OnStartClient());
        }

        void OnStartAuthority() => ForEachBehaviour("OnStartAuthority", c => c.OnStartAuthority());

        internal void OnNetworkDestroy() => ForEachBehaviour("OnNetworkDestroy", c => c.OnNetworkDestroy());

        internal void ForceAuthority(bool authority)
        {
            if (m_HasAuthority == authority) return;
            m_HasAuthority = authority;
            if (authority) OnStartAuthority();
        }

        internal void SetLocalPlayer()
        {
            m_IsLocalPlayer = true;
            bool originAuthority = m_HasAuthority;
            if (m_LocalPlayerAuthority) m_HasAuthority = true;
            ForEachBehaviour("OnStartLocalPlayer", c =>
            {
                c.OnStartLocalPlayer();
                if (m_LocalPlayerAuthority && !originAuthority) c.OnStartAuthority();
            });
        }

        internal void SetConnectionToClient(NetworkConnection conn)
        {
            m_ConnectionToClient = conn;
        }

        internal void SetClientOwner(NetworkConnection conn)
        {
            if (m_ClientAuthorityOwner != null) m_ClientAuthorityOwner.RemoveOwnedObject(this);
            m_ClientAuthorityOwner = conn;
            m_ClientAuthorityOwner.AddOwnedObject(this);
        }

        /// <summary>
        /// Only records the observer. UNet's AddObserver also shows the object to that connection.
        /// </summary>
        internal void AddObserver(NetworkConnection conn)
        {
            if (m_Observers == null || m_Observers.Exists(c => c.connectionId == conn.connectionId)) return;
            m_Observers.Add(conn);
        }

        internal void RemoveObserver(NetworkConnection conn)
        {
            m_Observers?.Remove(conn);
        }

        internal void ClearObservers()
        {
            m_Observers?.Clear();
        }

        /// <summary>
        /// Unlike UNet, where behaviours' OnRebuildObservers choose the set and dropped connections
        /// are removed, this adds every ready connection and does nothing unless initialize is
        /// true.
        /// </summary>
        public void RebuildObservers(bool initialize)
        {
            if (m_Observers == null || !initialize) return;
            foreach (NetworkConnection conn in NetworkServer.connections)
            {
                if (conn != null && conn.isReady) AddObserver(conn);
            }
        }

        internal void HandleCommand(int cmdHash, NetworkReader reader) => Dispatch(cmdHash, reader, NetworkBehaviour.s_CmdHandlers, "command");

        internal void HandleRPC(int cmdHash, NetworkReader reader) => Dispatch(cmdHash, reader, NetworkBehaviour.s_RpcHandlers, "ClientRpc");

        void Dispatch(int cmdHash, NetworkReader reader, Dictionary<int, NetworkBehaviour.Invoker> table, string kind)
        {
            NetworkBehaviour.Invoker invoker;
            if (!table.TryGetValue(cmdHash, out invoker))
            {
                Debug.LogError("Found no receiver for incoming " + kind + " [" + cmdHash + "] on " + gameObject + ",  the server and client should have the same NetworkBehaviour instances [netId=" + netId + "].");
                return;
            }
            foreach (NetworkBehaviour comp in Behaviours)
            {
                if (invoker.invokeClass.IsInstanceOfType(comp))
                {
                    invoker.invokeFunction(comp, reader);
                    return;
                }
            }
            Debug.LogError("Found no behaviour for incoming " + kind + " [" + cmdHash + "] on " + gameObject + ",  the server and client should have the same NetworkBehaviour instances [netId=" + netId + "].");
        }

        // A copy of a spawned object (Instantiate) starts unspawned, as Unity does not copy this runtime state.
        void Awake()
        {
            NetworkIdentity registered;
            if (!m_NetId.IsEmpty() && (!NetworkServer.objects.TryGetValue(m_NetId, out registered) || registered != this))
            {
                ResetState();
                m_IsSceneObject = false;
            }
        }

        void OnDestroy()
        {
            if (m_IsServer && NetworkServer.active) NetworkServer.DestroyObject(this, false);
        }
    }
}
