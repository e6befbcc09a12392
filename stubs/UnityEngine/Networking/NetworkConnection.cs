// Stand-in for UnityEngine.Networking.NetworkConnection and PlayerController; the host's two in-process connections are subclasses.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class PlayerController
    {
        public short playerControllerId = -1;
        public NetworkIdentity unetView;
        public GameObject gameObject;

        public PlayerController()
        {
        }

        internal PlayerController(GameObject go, short playerControllerId)
        {
            gameObject = go;
            unetView = go.GetComponent<NetworkIdentity>();
            this.playerControllerId = playerControllerId;
        }

        public bool IsValid => playerControllerId != -1;
    }

    public class NetworkConnection
    {
        public class PacketStat
        {
            public short msgType;
            public int count;
            public int bytes;

            public PacketStat()
            {
            }

            public PacketStat(PacketStat s)
            {
                msgType = s.msgType;
                count = s.count;
                bytes = s.bytes;
            }
        }

        Dictionary<short, NetworkMessageDelegate> m_Handlers;
        readonly List<PlayerController> m_PlayerControllers = new List<PlayerController>();
        HashSet<NetworkInstanceId> m_ClientOwnedObjects;
        internal readonly Dictionary<short, PacketStat> packetStats = new Dictionary<short, PacketStat>();

        public int connectionId = -1;
        public bool isReady;

        public List<PlayerController> playerControllers => m_PlayerControllers;

        public HashSet<NetworkInstanceId> clientOwnedObjects => m_ClientOwnedObjects;

        public NetworkError lastError { get; internal set; }

        internal void SetHandlers(Dictionary<short, NetworkMessageDelegate> handlers)
        {
            m_Handlers = handlers;
        }

        public virtual bool Send(short msgType, MessageBase msg) => SendByChannel(msgType, msg, Channels.DefaultReliable);

        public virtual bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg.Serialize(writer);
            writer.FinishMessage();
            return SendWriter(writer, channelId);
        }

        public virtual bool SendWriter(NetworkWriter writer, int channelId) => SendBytes(writer.ToArray(), writer.Length, channelId);

        // Only the in-process connections carry bytes; any other connection has no peer to reach.
        public virtual bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            lastError = NetworkError.WrongConnection;
            return false;
        }

        /// <summary>
        /// Unlike UNet's Disconnect, which also closes the transport connection, this only clears
        /// the ready flag and tells ClientScene.
        /// </summary>
        public void Disconnect()
        {
            isReady = false;
            ClientScene.HandleClientDisconnect(this);
        }

        public bool InvokeHandlerNoData(short msgType) => InvokeHandler(msgType, null, 0);

        public bool InvokeHandler(short msgType, NetworkReader reader, int channelId)
        {
            NetworkMessageDelegate handler;
            if (m_Handlers == null || !m_Handlers.TryGetValue(msgType, out handler)) return false;
            handler(new NetworkMessage { msgType = msgType, conn = this, reader = reader, channelId = channelId });
            return true;
        }

        // Reads each framed message (ushort size, short type, payload) and calls the handler for its type.
        internal bool HandleBytes(byte[] buffer, int numBytes, int channelId)
        {
            var reader = new NetworkReader(buffer);
            bool handled = true;
            while (reader.Position < numBytes)
            {
                ushort sz = reader.ReadUInt16();
                short msgType = reader.ReadInt16();
                var msgReader = new NetworkReader(reader.ReadBytes(sz));
                PacketStat stat;
                if (!packetStats.TryGetValue(msgType, out stat)) packetStats[msgType] = stat = new PacketStat { msgType = msgType };
                stat.count++;
                stat.bytes += sz;
                handled &= InvokeHandler(msgType, msgReader, channelId);
            }
            return handled;
        }

        internal void SetPlayerController(PlayerController player)
        {
            while (player.playerControllerId >= m_PlayerControllers.Count) m_PlayerControllers.Add(new PlayerController());
            m_PlayerControllers[player.playerControllerId] = player;
        }

        internal PlayerController GetPlayerController(short playerControllerId)
        {
            return playerControllerId >= 0 && playerControllerId < m_PlayerControllers.Count && m_PlayerControllers[playerControllerId].IsValid
                ? m_PlayerControllers[playerControllerId]
                : null;
        }

        internal void AddOwnedObject(NetworkIdentity obj)
        {
            if (m_ClientOwnedObjects == null) m_ClientOwnedObjects = new HashSet<NetworkInstanceId>();
            m_ClientOwnedObjects.Add(obj.netId);
        }

        internal void RemoveOwnedObject(NetworkIdentity obj)
        {
            m_ClientOwnedObjects?.Remove(obj.netId);
        }
    }

    // The server's end of the host's connection: what the server sends reaches the local client on its next update.
    internal sealed class ULocalConnectionToClient : NetworkConnection
    {
        internal readonly LocalClient localClient;

        public ULocalConnectionToClient(LocalClient localClient)
        {
            this.localClient = localClient;
        }

        public override bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            localClient.PostInternalMessage(bytes, numBytes, channelId);
            return true;
        }
    }

    // The local client's end: what it sends is handled by the server at once, with the server's end as the connection.
    internal sealed class ULocalConnectionToServer : NetworkConnection
    {
        public override bool SendBytes(byte[] bytes, int numBytes, int channelId) => NetworkServer.InvokeBytesOnServer(bytes, numBytes, channelId);
    }
}
