// Stand-in for UNet's configuration types (ConnectionConfig, Channels, NetworkError, NetworkCRC): they hold values, there is no transport.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class Channels
    {
        public const int DefaultReliable = 0;
        public const int DefaultUnreliable = 1;
    }

    public enum NetworkError
    {
        Ok,
        WrongHost,
        WrongConnection,
        WrongChannel,
        NoResources,
        BadMessage,
        Timeout,
        MessageToLong,
        WrongOperation,
        VersionMismatch,
        CRCMismatch,
        DNSFailure,
        UsageError
    }

    public enum ConnectionAcksType
    {
        Acks32 = 1,
        Acks64 = 2,
        Acks96 = 3,
        Acks128 = 4
    }

    public class ConnectionConfig
    {
        public ushort PacketSize { get; set; } = 1500;
        public ushort FragmentSize { get; set; } = 500;
        public uint ResendTimeout { get; set; } = 1200;
        public uint DisconnectTimeout { get; set; } = 2000;
        public uint ConnectTimeout { get; set; } = 2000;
        public uint MinUpdateTimeout { get; set; } = 10;
        public uint PingTimeout { get; set; } = 500;
        public uint ReducedPingTimeout { get; set; } = 100;
        public uint AllCostTimeout { get; set; } = 20;
        public byte NetworkDropThreshold { get; set; } = 5;
        public byte OverflowDropThreshold { get; set; } = 5;
        public byte MaxConnectionAttempt { get; set; } = 10;
        public uint AckDelay { get; set; } = 33;
        public uint SendDelay { get; set; } = 10;
        public ushort MaxCombinedReliableMessageSize { get; set; } = 100;
        public ushort MaxCombinedReliableMessageCount { get; set; } = 10;
        public ushort MaxSentMessageQueueSize { get; set; } = 512;
        public ConnectionAcksType AcksType { get; set; } = ConnectionAcksType.Acks32;
        public uint InitialBandwidth { get; set; }
        public float BandwidthPeakFactor { get; set; } = 2f;
        public uint UdpSocketReceiveBufferMaxSize { get; set; }
    }

    public class NetworkCRC
    {
        static readonly Dictionary<string, int> s_Scripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel)
        {
            s_Scripts[name] = channel;
        }
    }
}
