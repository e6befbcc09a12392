// Stand-in for UnityEngine.Networking.Types (NetworkID, NodeID): matchmaking ids.
namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong
    {
        Invalid = ulong.MaxValue
    }

    public enum NodeID : ushort
    {
        Invalid = 0
    }
}
