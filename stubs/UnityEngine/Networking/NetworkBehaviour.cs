// Stand-in for UnityEngine.Networking.NetworkBehaviour: roles from the NetworkIdentity, the weaver's command/RPC tables and senders, SyncVar dirty bits.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        internal sealed class Invoker
        {
            public Type invokeClass;
            public CmdDelegate invokeFunction;
        }

        internal static readonly Dictionary<int, Invoker> s_CmdHandlers = new Dictionary<int, Invoker>();
        internal static readonly Dictionary<int, Invoker> s_RpcHandlers = new Dictionary<int, Invoker>();

        uint m_SyncVarDirtyBits;
        NetworkIdentity m_MyView;

        NetworkIdentity myView
        {
            get
            {
                if (m_MyView == null)
                {
                    m_MyView = GetComponent<NetworkIdentity>();
                    if (m_MyView == null) Debug.LogError("There is no NetworkIdentity on this object. Please add one.");
                }
                return m_MyView;
            }
        }

        public bool isServer => myView.isServer;

        public bool isClient => myView.isClient;

        public bool isLocalPlayer => myView.isLocalPlayer;

        public bool hasAuthority => myView.hasAuthority;

        public NetworkInstanceId netId => myView.netId;

        public NetworkConnection connectionToClient => myView.connectionToClient;

        protected uint syncVarDirtyBits => m_SyncVarDirtyBits;

        protected bool syncVarHookGuard { get; set; }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) => Register(s_CmdHandlers, invokeClass, cmdHash, func);

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func) => Register(s_RpcHandlers, invokeClass, cmdHash, func);

        static void Register(Dictionary<int, Invoker> table, Type invokeClass, int cmdHash, CmdDelegate func)
        {
            if (table.ContainsKey(cmdHash)) return;
            table[cmdHash] = new Invoker { invokeClass = invokeClass, invokeFunction = func };
        }

        // The writer holds the header (size placeholder, MsgType.Command), the command hash, the netId and the arguments.
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!(isLocalPlayer || hasAuthority))
            {
                Debug.LogWarning("Trying to send command for object without authority.");
                return;
            }
            if (ClientScene.readyConnection == null)
            {
                Debug.LogError("Send command attempted with no client running [client=" + ClientScene.readyConnection + "].");
                return;
            }
            writer.FinishMessage();
            ClientScene.readyConnection.SendWriter(writer, channelId);
        }

        // Goes to every ready observer of this object, the host's own client included.
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object");
                return;
            }
            writer.FinishMessage();
            NetworkServer.SendWriterToReady(gameObject, writer, channelId);
        }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
            if (!changed) return;
            fieldValue = value;
            SetDirtyBit(dirtyBit);
        }

        public void SetDirtyBit(uint dirtyBit)
        {
            m_SyncVarDirtyBits |= dirtyBit;
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState) writer.WritePackedUInt32(0);
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (!initialState) reader.ReadPackedUInt32();
        }

        public virtual int GetNetworkChannel() => Channels.DefaultReliable;

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStartLocalPlayer()
        {
        }

        public virtual void OnStartAuthority()
        {
        }

        public virtual void OnNetworkDestroy()
        {
        }
    }
}
