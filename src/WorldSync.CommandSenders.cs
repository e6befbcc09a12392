/*
 * Client-side senders for this object's networked commands. Each public CallCmd_ method makes one
 * of three choices. When no client is active, it logs an error and stops. When this instance is
 * also the server, it calls the matching Cmd_ method directly. Otherwise it builds a command
 * message and sends it. That message always holds a size placeholder, the command message type, a
 * per-command id, this object's netId and then the arguments in a fixed order, and it goes to
 * SendCommandInternal with a channel index. The first three wrappers use channel 1 and every later
 * one uses channel 0. No state is shared between calls, but the order of argument writes must
 * match how the server reads each command back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public partial class WorldSync : NetworkBehaviour
{
    /// <summary>
    /// Wrapper for Cmd_EatStop
    /// </summary>
    /// <param name="uid"></param>
    public void CallCmd_EatStop(uint uid)
    {
        // Commands can only be sent from a client. When no client is running, as on a dedicated
        // server, the call is logged as an error and dropped, and Cmd_EatStop never runs.
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_EatStop called on server.");
            return;
        }
        // On a host both client and server are active, so the check above passes and this branch
        // runs Cmd_EatStop in place. No message is built and nothing goes over the network.
        if (base.isServer)
        {
            Cmd_EatStop(uid);
            return;
        }
        // A new writer is created on every call, so no buffer is shared between calls or between
        // wrappers.
        NetworkWriter networkWriter = new NetworkWriter();
        // Two-byte placeholder for the message length. SendCommandInternal finishes the message
        // and fills these bytes with the final size, so this must stay the first write.
        networkWriter.Write((short)0);
        // Marks the message as a command, so the receiving side hands it to its command handling
        // rather than to another message handler.
        networkWriter.Write(MsgType.Command);
        // kCmdCmd_EatStop tells the receiver which command body to run. Packed encoding spends 1
        // to 5 bytes on it, depending on its value.
        networkWriter.WritePackedUInt32((uint)kCmdCmd_EatStop);
        // The netId lets the server find the matching copy of this object and run the command on
        // it. The object needs a NetworkIdentity for this lookup.
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Packed unsigned ints shrink small values: uid 100 (up to 240) takes 1 byte, while uid
        // 1000 (up to 2287) takes 2. The server must read the fields in exactly this order.
        networkWriter.WritePackedUInt32(uid);
        // Channel index 1, unlike most wrappers below, which pass 0. With the default channel
        // setup, 0 is Channels.DefaultReliable and 1 is Channels.DefaultUnreliable. The string
        // names the command for the networking layer's diagnostics.
        base.SendCommandInternal(networkWriter, 1, "Cmd_EatStop");
    }

    /// <summary>
    /// Wrapper for Cmd_EatStart
    /// </summary>
    /// <param name="uid"></param>
    public void CallCmd_EatStart(uint uid)
    {
        // Same guard as CallCmd_EatStop: with no active client the call is logged and ignored.
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_EatStart called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host shortcut: the uid goes straight to Cmd_EatStart without any encoding.
            Cmd_EatStart(uid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        // The layout matches CallCmd_EatStop byte for byte. The server tells the two apart only by
        // this command id.
        networkWriter.WritePackedUInt32((uint)kCmdCmd_EatStart);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // Uses the same channel as CallCmd_EatStop. Changing one without the other would put the
        // start and stop messages on different channels.
        base.SendCommandInternal(networkWriter, 1, "Cmd_EatStart");
    }

    /// <summary>
    /// Wrapper for Cmd_Attack
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="target"></param>
    /// <param name="isSprint"></param>
    public void CallCmd_Attack(uint uid, Vector3 target, bool isSprint)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Attack called on server.");
            return;
        }
        if (base.isServer)
        {
            // On a host, target and isSprint reach Cmd_Attack as the caller passed them, with no
            // rounding or packing.
            Cmd_Attack(uid, target, isSprint);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Attack);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // A Vector3 is written as three 4-byte floats, so the target always costs 12 bytes.
        networkWriter.Write(target);
        // A bool takes one byte. For uid 5 the arguments come to 1 + 12 + 1 = 14 bytes after the
        // header.
        networkWriter.Write(isSprint);
        // Last wrapper on channel 1. Every wrapper below uses channel 0.
        base.SendCommandInternal(networkWriter, 1, "Cmd_Attack");
    }

    /// <summary>
    /// Wrapper for Cmd_YetiSkill
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="target"></param>
    /// <param name="isPowerUp"></param>
    public void CallCmd_YetiSkill(uint uid, Vector3 target, bool isPowerUp)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_YetiSkill called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: the skill runs locally with the exact target vector and power-up flag.
            Cmd_YetiSkill(uid, target, isPowerUp);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_YetiSkill);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // The order uid, target, isPowerUp is part of the message format. Swapping these writes
        // would make the server misread the payload.
        networkWriter.Write(target);
        networkWriter.Write(isPowerUp);
        // First wrapper on channel 0, which is the reliable channel under the default setup.
        base.SendCommandInternal(networkWriter, 0, "Cmd_YetiSkill");
    }


    /// <summary>
    /// Wrapper for Cmd_YetiRoar
    /// </summary>
    /// <param name="uid"></param>
    public void CallCmd_YetiRoar(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_YetiRoar called on server.");
            return;
        }
        if (base.isServer)
        {
            // A host calls Cmd_YetiRoar directly with the uid.
            Cmd_YetiRoar(uid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_YetiRoar);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The only argument is the uid, so the message has the same shape as CallCmd_EatStop but
        // goes out on channel 0.
        networkWriter.WritePackedUInt32(uid);
        base.SendCommandInternal(networkWriter, 0, "Cmd_YetiRoar");
    }


    /// <summary>
    /// Wrapper for Cmd_CreateRock
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="rockPos"></param>
    public void CallCmd_CreateRock(uint uid, Vector3 rockPos)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_CreateRock called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host passes rockPos unchanged to Cmd_CreateRock.
            Cmd_CreateRock(uid, rockPos);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_CreateRock);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // rockPos adds 12 bytes (three floats) after the packed uid.
        networkWriter.Write(rockPos);
        base.SendCommandInternal(networkWriter, 0, "Cmd_CreateRock");
    }


    /// <summary>
    /// Wrapper for Cmd_HubMutantSkill
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="canSeeTarget"></param>
    public void CallCmd_HubMutantSkill(uint uid, bool canSeeTarget)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_HubMutantSkill called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: canSeeTarget is passed straight through.
            Cmd_HubMutantSkill(uid, canSeeTarget);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_HubMutantSkill);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // The visibility flag is a single byte. True and false give messages of the same length.
        networkWriter.Write(canSeeTarget);
        base.SendCommandInternal(networkWriter, 0, "Cmd_HubMutantSkill");
    }


    /// <summary>
    /// Wrapper for Cmd_ThrowBlob
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="target"></param>
    public void CallCmd_ThrowBlob(uint uid, Vector3 target)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_ThrowBlob called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host runs Cmd_ThrowBlob locally with the given target.
            Cmd_ThrowBlob(uid, target);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_ThrowBlob);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // The payload is the packed uid followed by a 12-byte target.
        networkWriter.Write(target);
        base.SendCommandInternal(networkWriter, 0, "Cmd_ThrowBlob");
    }


    /// <summary>
    /// Wrapper for Cmd_PutBlob
    /// </summary>
    /// <param name="uid"></param>
    public void CallCmd_PutBlob(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_PutBlob called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host places the blob locally through Cmd_PutBlob.
            Cmd_PutBlob(uid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_PutBlob);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Only the uid follows the header.
        networkWriter.WritePackedUInt32(uid);
        base.SendCommandInternal(networkWriter, 0, "Cmd_PutBlob");
    }


    /// <summary>
    /// Wrapper for Cmd_SentinelThrowBlob
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="target"></param>
    public void CallCmd_SentinelThrowBlob(uint uid, Vector3 target)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_SentinelThrowBlob called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: Cmd_SentinelThrowBlob receives the target as given.
            Cmd_SentinelThrowBlob(uid, target);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_SentinelThrowBlob);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // Same payload layout as CallCmd_ThrowBlob. Only kCmdCmd_SentinelThrowBlob tells the
        // server which handler to use.
        networkWriter.Write(target);
        base.SendCommandInternal(networkWriter, 0, "Cmd_SentinelThrowBlob");
    }


    /// <summary>
    /// Wrapper for Cmd_SentinelSkill
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="canSeeTarget"></param>
    public void CallCmd_SentinelSkill(uint uid, bool canSeeTarget)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_SentinelSkill called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host calls Cmd_SentinelSkill directly.
            Cmd_SentinelSkill(uid, canSeeTarget);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_SentinelSkill);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // Same uid-plus-bool layout as CallCmd_HubMutantSkill.
        networkWriter.Write(canSeeTarget);
        base.SendCommandInternal(networkWriter, 0, "Cmd_SentinelSkill");
    }


    /// <summary>
    /// Wrapper for Cmd_SentinelPain
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="canSeeTarget"></param>
    public void CallCmd_SentinelPain(uint uid, bool canSeeTarget)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_SentinelPain called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path for Cmd_SentinelPain.
            Cmd_SentinelPain(uid, canSeeTarget);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_SentinelPain);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // Again uid followed by a one-byte flag. The command id alone separates this from
        // CallCmd_SentinelSkill.
        networkWriter.Write(canSeeTarget);
        base.SendCommandInternal(networkWriter, 0, "Cmd_SentinelPain");
    }


    /// <summary>
    /// Wrapper for Cmd_Throw
    /// </summary>
    /// <param name="data"></param>
    public void CallCmd_Throw(ThrowData data)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Throw called on server.");
            return;
        }
        if (base.isServer)
        {
            // On a host the ThrowData value is handed over as is, without serialization.
            Cmd_Throw(data);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Throw);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The whole ThrowData is written through the matching writer in
        // Unity.GeneratedNetworkCode. No separate uid is written, so everything the server needs
        // has to be inside data.
        Unity.GeneratedNetworkCode._WriteThrowData_None(networkWriter, data);
        base.SendCommandInternal(networkWriter, 0, "Cmd_Throw");
    }


    /// <summary>
    /// Wrapper for Cmd_BagUse
    /// </summary>
    /// <param name="uid"></param>
    public void CallCmd_BagUse(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_BagUse called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: Cmd_BagUse runs locally.
            Cmd_BagUse(uid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_BagUse);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Only the uid follows the header.
        networkWriter.WritePackedUInt32(uid);
        base.SendCommandInternal(networkWriter, 0, "Cmd_BagUse");
    }


    /// <summary>
    /// Wrapper for Cmd_AddToShelterResidues
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="serialization"></param>
    public void CallCmd_AddToShelterResidues(uint uid, byte[] serialization)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_AddToShelterResidues called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host path passes the array reference itself, so Cmd_AddToShelterResidues works
            // on the caller's array.
            Cmd_AddToShelterResidues(uid, serialization);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_AddToShelterResidues);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // WriteBytesFull writes a length prefix before the bytes, so the server can read back
        // exactly as many bytes as were sent.
        networkWriter.WriteBytesFull(serialization);
        base.SendCommandInternal(networkWriter, 0, "Cmd_AddToShelterResidues");
    }


    /// <summary>
    /// Wrapper for Cmd_Create
    /// </summary>
    /// <param name="data"></param>
    public void CallCmd_Create(CreateData data)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Create called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host passes the CreateData value directly to Cmd_Create.
            Cmd_Create(data);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Create);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // CreateData is serialized with its own writer in Unity.GeneratedNetworkCode. The server
        // must use the matching reader for the fields to line up.
        Unity.GeneratedNetworkCode._WriteCreateData_None(networkWriter, data);
        base.SendCommandInternal(networkWriter, 0, "Cmd_Create");
    }


    /// <summary>
    /// Wrapper for Cmd_Remove
    /// </summary>
    /// <param name="uid"></param>
    public void CallCmd_Remove(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Remove called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: Cmd_Remove runs locally with the uid.
            Cmd_Remove(uid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Remove);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Only the uid is sent.
        networkWriter.WritePackedUInt32(uid);
        base.SendCommandInternal(networkWriter, 0, "Cmd_Remove");
    }


    /// <summary>
    /// Wrapper for Cmd_Hide
    /// </summary>
    /// <param name="uid"></param>
    public void CallCmd_Hide(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Hide called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host hides the item through a direct call.
            Cmd_Hide(uid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Hide);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Only the uid follows the header.
        networkWriter.WritePackedUInt32(uid);
        base.SendCommandInternal(networkWriter, 0, "Cmd_Hide");
    }


    /// <summary>
    /// Wrapper for Cmd_GetHit
    /// </summary>
    /// <param name="hit"></param>
    public void CallCmd_GetHit(HitData hit)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_GetHit called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host passes the HitData directly to Cmd_GetHit.
            Cmd_GetHit(hit);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_GetHit);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // HitData goes through its dedicated writer, and the whole hit description travels as one
        // serialized block.
        Unity.GeneratedNetworkCode._WriteHitData_None(networkWriter, hit);
        base.SendCommandInternal(networkWriter, 0, "Cmd_GetHit");
    }


    /// <summary>
    /// Wrapper for Cmd_AddEffect
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="effectId"></param>
    public void CallCmd_AddEffect(uint uid, string effectId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_AddEffect called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: effectId arrives as the same string reference the caller passed.
            Cmd_AddEffect(uid, effectId);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_AddEffect);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // Strings are written with a length prefix followed by UTF-8 bytes. A null string is
        // written with zero length.
        networkWriter.Write(effectId);
        base.SendCommandInternal(networkWriter, 0, "Cmd_AddEffect");
    }


    /// <summary>
    /// Wrapper for Cmd_FinishEffect
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="effectId"></param>
    public void CallCmd_FinishEffect(uint uid, string effectId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_FinishEffect called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path for Cmd_FinishEffect.
            Cmd_FinishEffect(uid, effectId);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_FinishEffect);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // Same uid-plus-string layout as CallCmd_AddEffect, distinguished only by the command id.
        networkWriter.Write(effectId);
        base.SendCommandInternal(networkWriter, 0, "Cmd_FinishEffect");
    }


    /// <summary>
    /// Wrapper for Cmd_Build
    /// </summary>
    /// <param name="data"></param>
    public void CallCmd_Build(BuildData data)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Build called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host passes the BuildData straight to Cmd_Build.
            Cmd_Build(data);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Build);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Uses _WriteBuildData_None, the same writer as CallCmd_AddBuilding.
        Unity.GeneratedNetworkCode._WriteBuildData_None(networkWriter, data);
        base.SendCommandInternal(networkWriter, 0, "Cmd_Build");
    }


    /// <summary>
    /// Wrapper for Cmd_AddBuilding
    /// </summary>
    /// <param name="data"></param>
    public void CallCmd_AddBuilding(BuildData data)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_AddBuilding called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path for Cmd_AddBuilding.
            Cmd_AddBuilding(data);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_AddBuilding);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The wire payload is identical to CallCmd_Build. Only kCmdCmd_AddBuilding routes it to a
        // different handler.
        Unity.GeneratedNetworkCode._WriteBuildData_None(networkWriter, data);
        base.SendCommandInternal(networkWriter, 0, "Cmd_AddBuilding");
    }


    /// <summary>
    /// Wrapper for Cmd_Upgrade
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="level"></param>
    public void CallCmd_Upgrade(uint uid, int level)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Upgrade called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host receives level as the original signed int.
            Cmd_Upgrade(uid, level);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Upgrade);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // The int is cast to uint before packing. Level 3 takes 1 byte, but -1 becomes 4294967295
        // and takes 5 bytes, so the reader must cast back to int to recover the sign.
        networkWriter.WritePackedUInt32((uint)level);
        base.SendCommandInternal(networkWriter, 0, "Cmd_Upgrade");
    }


    /// <summary>
    /// Wrapper for Cmd_Fire
    /// </summary>
    /// <param name="uid"></param>
    public void CallCmd_Fire(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Fire called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: Cmd_Fire runs locally.
            Cmd_Fire(uid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Fire);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Only the uid is sent.
        networkWriter.WritePackedUInt32(uid);
        base.SendCommandInternal(networkWriter, 0, "Cmd_Fire");
    }


    /// <summary>
    /// Wrapper for Cmd_Extinguish
    /// </summary>
    /// <param name="uid"></param>
    public void CallCmd_Extinguish(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Extinguish called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path for Cmd_Extinguish.
            Cmd_Extinguish(uid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Extinguish);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Same single-uid layout as CallCmd_Fire. Only the command id differs.
        networkWriter.WritePackedUInt32(uid);
        base.SendCommandInternal(networkWriter, 0, "Cmd_Extinguish");
    }


    /// <summary>
    /// Wrapper for Cmd_Perform
    /// </summary>
    /// <param name="data"></param>
    public void CallCmd_Perform(PerformData data)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_Perform called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host passes the PerformData value through unchanged.
            Cmd_Perform(data);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_Perform);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // PerformData is serialized by its own writer in Unity.GeneratedNetworkCode.
        Unity.GeneratedNetworkCode._WritePerformData_None(networkWriter, data);
        base.SendCommandInternal(networkWriter, 0, "Cmd_Perform");
    }


    /// <summary>
    /// Wrapper for Cmd_SetSign
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="text"></param>
    public void CallCmd_SetSign(uint uid, string text)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_SetSign called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: Cmd_SetSign gets the text as passed.
            Cmd_SetSign(uid, text);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_SetSign);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // The sign text is length-prefixed, so longer text makes the message longer.
        networkWriter.Write(text);
        base.SendCommandInternal(networkWriter, 0, "Cmd_SetSign");
    }

    /// <summary>
    /// Wrapper for Cmd_AddQuestItem
    /// </summary>
    /// <param name="itemId"></param>
    public void CallCmd_AddQuestItem(string itemId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_AddQuestItem called on server.");
            return;
        }
        if (base.isServer)
        {
            // This command carries no uid. The host calls Cmd_AddQuestItem with the item id alone.
            Cmd_AddQuestItem(itemId);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_AddQuestItem);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The payload is just the length-prefixed itemId string.
        networkWriter.Write(itemId);
        base.SendCommandInternal(networkWriter, 0, "Cmd_AddQuestItem");
    }

    /// <summary>
    /// Wrapper for Cmd_RemoveQuestItem
    /// </summary>
    /// <param name="itemId"></param>
    public void CallCmd_RemoveQuestItem(string itemId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_RemoveQuestItem called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path for Cmd_RemoveQuestItem.
            Cmd_RemoveQuestItem(itemId);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_RemoveQuestItem);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Same layout as CallCmd_AddQuestItem, told apart by the command id.
        networkWriter.Write(itemId);
        base.SendCommandInternal(networkWriter, 0, "Cmd_RemoveQuestItem");
    }

    /// <summary>
    /// Wrapper for Cmd_MoveItem
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="position"></param>
    /// <param name="euler"></param>
    public void CallCmd_MoveItem(uint uid, Vector3 position, Vector3 euler)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_MoveItem called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host passes both vectors directly.
            Cmd_MoveItem(uid, position, euler);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_MoveItem);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // Position is written first and euler second, three floats each, for 24 bytes after the
        // uid. The reader must take them in this order.
        networkWriter.Write(position);
        networkWriter.Write(euler);
        base.SendCommandInternal(networkWriter, 0, "Cmd_MoveItem");
    }

    /// <summary>
    /// Wrapper for Cmd_QuestActivate
    /// </summary>
    /// <param name="questId"></param>
    public void CallCmd_QuestActivate(string questId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_QuestActivate called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: Cmd_QuestActivate receives the quest id directly.
            Cmd_QuestActivate(questId);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_QuestActivate);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Only the questId string follows the header.
        networkWriter.Write(questId);
        base.SendCommandInternal(networkWriter, 0, "Cmd_QuestActivate");
    }

    /// <summary>
    /// Wrapper for Cmd_QuestReset
    /// </summary>
    /// <param name="questId"></param>
    public void CallCmd_QuestReset(string questId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_QuestReset called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path for Cmd_QuestReset.
            Cmd_QuestReset(questId);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_QuestReset);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Same layout as CallCmd_QuestActivate, distinguished by the command id.
        networkWriter.Write(questId);
        base.SendCommandInternal(networkWriter, 0, "Cmd_QuestReset");
    }

    /// <summary>
    /// Wrapper for Cmd_SetRandomCompleteDependencyValue
    /// </summary>
    /// <param name="taskId"></param>
    /// <param name="dependencyId"></param>
    /// <param name="value"></param>
    public void CallCmd_SetRandomCompleteDependencyValue(string taskId, int dependencyId, string value)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_SetRandomCompleteDependencyValue called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host gets all three arguments unchanged, including a signed dependencyId.
            Cmd_SetRandomCompleteDependencyValue(taskId, dependencyId, value);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_SetRandomCompleteDependencyValue);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // taskId is written first, then the packed dependencyId, then value.
        networkWriter.Write(taskId);
        // dependencyId is cast to uint and packed: 7 takes one byte, while a negative id takes
        // five. The reader must cast it back.
        networkWriter.WritePackedUInt32((uint)dependencyId);
        networkWriter.Write(value);
        base.SendCommandInternal(networkWriter, 0, "Cmd_SetRandomCompleteDependencyValue");
    }

    /// <summary>
    /// Wrapper for Cmd_TransitActivasion
    /// </summary>
    /// <param name="dest"></param>
    public void CallCmd_TransitActivasion(Destinations dest)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_TransitActivasion called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path: the Destinations value is passed as the enum itself.
            Cmd_TransitActivasion(dest);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_TransitActivasion);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The enum is written as a fixed 4-byte int rather than packed. A value outside the
        // declared members is still sent as its number.
        networkWriter.Write((int)dest);
        base.SendCommandInternal(networkWriter, 0, "Cmd_TransitActivasion");
    }

    /// <summary>
    /// Wrapper for Cmd_CartLeavePoint
    /// </summary>
    /// <param name="dest"></param>
    public void CallCmd_CartLeavePoint(Destinations dest)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_CartLeavePoint called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path for Cmd_CartLeavePoint.
            Cmd_CartLeavePoint(dest);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_CartLeavePoint);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The destination is sent as a 4-byte int, as in CallCmd_TransitActivasion.
        networkWriter.Write((int)dest);
        base.SendCommandInternal(networkWriter, 0, "Cmd_CartLeavePoint");
    }

    /// <summary>
    /// Wrapper for Cmd_CartEndPoint
    /// </summary>
    /// <param name="dest"></param>
    public void CallCmd_CartEndPoint(Destinations dest)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_CartEndPoint called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path for Cmd_CartEndPoint.
            Cmd_CartEndPoint(dest);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_CartEndPoint);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Same int-encoded destination layout. Only kCmdCmd_CartEndPoint selects the handler.
        networkWriter.Write((int)dest);
        base.SendCommandInternal(networkWriter, 0, "Cmd_CartEndPoint");
    }

    /// <summary>
    /// Wrapper for Cmd_CartSetDestination
    /// </summary>
    /// <param name="dest"></param>
    public void CallCmd_CartSetDestination(Destinations dest)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_CartSetDestination called on server.");
            return;
        }
        if (base.isServer)
        {
            // Host path for Cmd_CartSetDestination.
            Cmd_CartSetDestination(dest);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_CartSetDestination);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The destination is again a fixed 4-byte int, so every Cart command message has the same
        // size.
        networkWriter.Write((int)dest);
        base.SendCommandInternal(networkWriter, 0, "Cmd_CartSetDestination");
    }

    /// <summary>
    /// Wrapper for Cmd_GardenAdd
    /// </summary>
    /// <param name="placeId"></param>
    /// <param name="plantId"></param>
    /// <param name="v"></param>
    public void CallCmd_GardenAdd(string placeId, string plantId, float v)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_GardenAdd called on server.");
            return;
        }
        if (base.isServer)
        {
            // The host passes placeId, plantId and v directly.
            Cmd_GardenAdd(placeId, plantId, v);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_GardenAdd);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The two strings are written in the order placeId then plantId. Swapping them would
        // silently exchange the place and the plant on the server.
        networkWriter.Write(placeId);
        networkWriter.Write(plantId);
        // The float v is written as 4 raw bytes, so its exact value reaches the server.
        networkWriter.Write(v);
        base.SendCommandInternal(networkWriter, 0, "Cmd_GardenAdd");
    }
}
