// Stand-in for the NAT Traversal plug-in's NATHelper, MsgType, ConnectionType and ConnectionInfoMessage: there is no facilitator to reach.
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace NATTraversal
{
    // The kinds of connection a client can reach the host by; the plug-in combines them as flags (7 = any).
    [Flags]
    public enum ConnectionType
    {
        DIRECT = 1,
        PUNCHTHROUGH = 2,
        RELAY = 4
    }

    public class MsgType : UnityEngine.Networking.MsgType
    {
    }

    // What a client tells the server about itself on connecting, so that a second connection of the same client is recognised.
    public class ConnectionInfoMessage : MessageBase
    {
        public ulong clientGUID;
        public ConnectionType connectionType;
    }

    // Connecting to the facilitator fails at once (no network); port forwarding never starts.
    public class NATHelper : MonoBehaviour
    {
        public ulong guid = BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0);
        public object rakPeer = new object();
        public bool isConnectedToFacilitator;
        public bool hasFailedToConnectToFacilitator = true;
        public bool isForwardingPort;
    }
}
