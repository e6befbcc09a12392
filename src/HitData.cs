using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One hit of an attacker on a receiver, as it travels between peers. peerId is set by the sender
/// and is not written to the wire.
/// </summary>
public struct HitData
{
    public uint attackerUid;
    public uint recieverUid;
    public bool isCrit;
    public float damage;
    public float toughnessBeforeHit;
    public float resistance;
    public int hitType;
    public int src;
    public bool skip;
    public Vector3 point;
    public NetworkInstanceId peerId;
}
