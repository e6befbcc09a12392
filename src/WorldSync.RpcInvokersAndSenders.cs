/*
 * Serialization glue for WorldSync's client RPCs, in two halves. The static InvokeRpc handlers run
 * on the receiving client: each is given the already-resolved behaviour and a NetworkReader
 * positioned after the message header, pulls the arguments off the reader in a fixed order, and
 * calls the matching Rpc_ instance method. The CallRpc_ methods run on the server and build the
 * other side of such a message: a two-byte slot, the Rpc message type, the RPC's kRpc identifier,
 * this object's netId, then the arguments, before handing the buffer to SendRPCInternal on channel
 * 0. A sender's write order and the receiving invoker's read order must match field for field,
 * because the reader has no field tags and simply consumes bytes in sequence.
 */
#pragma warning disable 1591, 0169, 0414, 0067, 0108

public partial class WorldSync : UnityEngine.Networking.NetworkBehaviour
{
    /// <summary>
    /// Decodes a packed unsigned id, a Vector3 and a NetworkInstanceId, in that order; packed
    /// encoding keeps small ids such as 5 down to one byte on the wire.
    /// </summary>
    protected static void InvokeRpcRpc_ThrowBlob(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        // NetworkClient.active is false when this process runs no client, as on a dedicated
        // server; the handler then logs and returns without reading the payload. On a host the
        // client is active, so the call goes through there too.
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_ThrowBlob called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_ThrowBlob(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Same layout as Rpc_ThrowBlob minus the Vector3: a packed id followed by the network id.
    /// </summary>
    protected static void InvokeRpcRpc_PutBlob(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_PutBlob called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_PutBlob(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Byte layout is identical to Rpc_ThrowBlob (packed id, Vector3, network id), so both could
    /// share a sender format but are dispatched to different handlers.
    /// </summary>
    protected static void InvokeRpcRpc_SentinelThrowBlob(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SentinelThrowBlob called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SentinelThrowBlob(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed id, a one-byte boolean flag and a network id.
    /// </summary>
    protected static void InvokeRpcRpc_SentinelSkill(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SentinelSkill called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SentinelSkill(reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Layout matches Rpc_SentinelSkill; if the sender wrote the bool before the id, the packed-id
    /// read would consume the flag byte and shift every later field.
    /// </summary>
    protected static void InvokeRpcRpc_SentinelPain(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SentinelPain called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SentinelPain(reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// The whole payload is one ThrowData value decoded by the generated reader; no network id
    /// follows, unlike most handlers here.
    /// </summary>
    protected static void InvokeRpcRpc_ThrowUpdate(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_ThrowUpdate called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_ThrowUpdate(Unity.GeneratedNetworkCode._ReadThrowData_None(reader));
    }

    /// <summary>
    /// Packed id then network id, the most common two-field layout in this class.
    /// </summary>
    protected static void InvokeRpcRpc_BagUse(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_BagUse called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_BagUse(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// The third argument is a byte array read with its own size prefix, so the reader knows where
    /// the array ends before the network id.
    /// </summary>
    protected static void InvokeRpcRpc_AddToShelterResidues(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_AddToShelterResidues called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_AddToShelterResidues(reader.ReadPackedUInt32(), reader.ReadNetworkId(), reader.ReadBytesAndSize());
    }

    /// <summary>
    /// The CreateData struct is read field by field by the generated reader and must be fully
    /// consumed before the trailing network id can be read.
    /// </summary>
    protected static void InvokeRpcRpc_Create(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_Create called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Create(Unity.GeneratedNetworkCode._ReadCreateData_None(reader), reader.ReadNetworkId());
    }

    /// <summary>
    /// Packed id plus network id, same layout as Rpc_BagUse and Rpc_Hide.
    /// </summary>
    protected static void InvokeRpcRpc_Remove(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_Remove called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Remove(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Packed id plus network id; only the dispatch target differs from Rpc_Remove.
    /// </summary>
    protected static void InvokeRpcRpc_Hide(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_Hide called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Hide(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// HitData is decoded by its generated reader, then the network id follows.
    /// </summary>
    protected static void InvokeRpcRpc_GetHit(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_GetHit called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_GetHit(Unity.GeneratedNetworkCode._ReadHitData_None(reader), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads packed id, a length-prefixed string and a network id; the string length prefix is what
    /// lets the following network id be found.
    /// </summary>
    protected static void InvokeRpcRpc_AddEffect(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_AddEffect called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_AddEffect(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Same three-field layout as Rpc_AddEffect, dispatched to the finishing handler.
    /// </summary>
    protected static void InvokeRpcRpc_FinishEffect(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_FinishEffect called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_FinishEffect(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// BuildData struct followed by network id.
    /// </summary>
    protected static void InvokeRpcRpc_Build(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_Build called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Build(Unity.GeneratedNetworkCode._ReadBuildData_None(reader), reader.ReadNetworkId());
    }

    /// <summary>
    /// Shares the BuildData payload format with Rpc_Build, so both handlers receive identically
    /// shaped data.
    /// </summary>
    protected static void InvokeRpcRpc_AddBuilding(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_AddBuilding called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_AddBuilding(Unity.GeneratedNetworkCode._ReadBuildData_None(reader), reader.ReadNetworkId());
    }

    /// <summary>
    /// The second value travels as a packed unsigned integer and is cast back to int; in C#'s
    /// default unchecked context a value above int.MaxValue wraps, for example 4294967295 becomes
    /// -1.
    /// </summary>
    protected static void InvokeRpcRpc_Upgrade(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_Upgrade called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Upgrade(reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Packed id and network id.
    /// </summary>
    protected static void InvokeRpcRpc_Fire(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_Fire called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Fire(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Same layout as Rpc_Fire.
    /// </summary>
    protected static void InvokeRpcRpc_Extinguish(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_Extinguish called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Extinguish(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// PerformData struct, then network id.
    /// </summary>
    protected static void InvokeRpcRpc_Perform(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_Perform called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Perform(Unity.GeneratedNetworkCode._ReadPerformData_None(reader), reader.ReadNetworkId());
    }

    /// <summary>
    /// Packed id, a string, then network id.
    /// </summary>
    protected static void InvokeRpcRpc_SetSign(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SetSign called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetSign(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// A single string followed by the network id; no numeric id is sent.
    /// </summary>
    protected static void InvokeRpcRpc_AddQuestItem(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_AddQuestItem called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_AddQuestItem(reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Same string-plus-network-id layout as Rpc_AddQuestItem.
    /// </summary>
    protected static void InvokeRpcRpc_RemoveQuestItem(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_RemoveQuestItem called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_RemoveQuestItem(reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed id and two Vector3 values with no network id; the two vectors are
    /// distinguished only by their order on the wire.
    /// </summary>
    protected static void InvokeRpcRpc_MoveItem(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_MoveItem called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_MoveItem(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadVector3());
    }

    /// <summary>
    /// String then network id.
    /// </summary>
    protected static void InvokeRpcRpc_QuestActivate(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_QuestActivate called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_QuestActivate(reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Same layout as Rpc_QuestActivate.
    /// </summary>
    protected static void InvokeRpcRpc_QuestReset(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_QuestReset called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_QuestReset(reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Four fields: string, packed integer cast to int, a second string, then network id; the int
    /// between the strings keeps their boundaries unambiguous only because each string carries its
    /// own length.
    /// </summary>
    protected static void InvokeRpcRpc_SetRandomCompleteDependencyValue(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SetRandomCompleteDependencyValue called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetRandomCompleteDependencyValue(reader.ReadString(), (int)reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Destinations is read as a fixed four-byte Int32 rather than packed, then cast; C# allows the
    /// cast for any integer, so an undefined value reaches the handler unchanged.
    /// </summary>
    protected static void InvokeRpcRpc_TransitActivasion(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_TransitActivasion called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_TransitActivasion((Destinations)reader.ReadInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Same Int32-to-Destinations layout as Rpc_TransitActivasion.
    /// </summary>
    protected static void InvokeRpcRpc_CartLeavePoint(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_CartLeavePoint called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_CartLeavePoint((Destinations)reader.ReadInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Same Int32-to-Destinations layout as Rpc_CartLeavePoint.
    /// </summary>
    protected static void InvokeRpcRpc_CartEndPoint(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_CartEndPoint called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_CartEndPoint((Destinations)reader.ReadInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Same Int32-to-Destinations layout; only the target handler differs.
    /// </summary>
    protected static void InvokeRpcRpc_CartSetDestination(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_CartSetDestination called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_CartSetDestination((Destinations)reader.ReadInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Two strings, a four-byte float and a network id, read in that order.
    /// </summary>
    protected static void InvokeRpcRpc_GardenAdd(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_GardenAdd called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_GardenAdd(reader.ReadString(), reader.ReadString(), reader.ReadSingle(), reader.ReadNetworkId());
    }

    /// <summary>
    /// String then network id.
    /// </summary>
    protected static void InvokeRpcRpc_GardenReset(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_GardenReset called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_GardenReset(reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// String, packed integer cast to int, then network id; the same wraparound rule as Rpc_Upgrade
    /// applies to the cast.
    /// </summary>
    protected static void InvokeRpcRpc_GardenSetItemCount(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_GardenSetItemCount called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_GardenSetItemCount(reader.ReadString(), (int)reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// The payload is only a network id.
    /// </summary>
    protected static void InvokeRpcRpc_ReactorActivasion(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_ReactorActivasion called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_ReactorActivasion(reader.ReadNetworkId());
    }

    /// <summary>
    /// Packed id, boolean flag, network id, the same shape as Rpc_SentinelSkill.
    /// </summary>
    protected static void InvokeRpcRpc_SetShared(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SetShared called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetShared(reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// No arguments: the reader is never touched and the handler is called once the client check
    /// passes.
    /// </summary>
    protected static void InvokeRpcRpc_ChamberClose(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_ChamberClose called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_ChamberClose();
    }

    /// <summary>
    /// A boolean flag followed by the network id.
    /// </summary>
    protected static void InvokeRpcRpc_FinalTurretShot(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_FinalTurretShot called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_FinalTurretShot(reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Network id only.
    /// </summary>
    protected static void InvokeRpcRpc_FinalTurretSeat(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_FinalTurretSeat called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_FinalTurretSeat(reader.ReadNetworkId());
    }

    /// <summary>
    /// Network id only, like Rpc_FinalTurretSeat.
    /// </summary>
    protected static void InvokeRpcRpc_FinalTurretActivate(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_FinalTurretActivate called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_FinalTurretActivate(reader.ReadNetworkId());
    }

    /// <summary>
    /// A string array decoded by its generated reader, then the network id.
    /// </summary>
    protected static void InvokeRpcRpc_LauraChatSync(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_LauraChatSync called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_LauraChatSync(Unity.GeneratedNetworkCode._ReadArrayString_None(reader), reader.ReadNetworkId());
    }

    /// <summary>
    /// Parameterless, like Rpc_ChamberClose; only the kRpc id in the header distinguishes it.
    /// </summary>
    protected static void InvokeRpcRpc_SendResultData(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SendResultData called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SendResultData();
    }

    /// <summary>
    /// ResultsPlayerInfo value from the generated reader, then network id.
    /// </summary>
    protected static void InvokeRpcRpc_ReceiveResultData(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_ReceiveResultData called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_ReceiveResultData(Unity.GeneratedNetworkCode._ReadResultsPlayerInfo_None(reader), reader.ReadNetworkId());
    }

    /// <summary>
    /// A single four-byte float and nothing else, so the payload is fixed-size.
    /// </summary>
    protected static void InvokeRpcRpc_SyncTime(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SyncTime called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SyncTime(reader.ReadSingle());
    }

    /// <summary>
    /// Network id only.
    /// </summary>
    protected static void InvokeRpcRpc_OpenGame(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_OpenGame called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_OpenGame(reader.ReadNetworkId());
    }

    /// <summary>
    /// A Vector2 and a packed unsigned integer, with no network id.
    /// </summary>
    protected static void InvokeRpcRpc_ReceiveMarker(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_ReceiveMarker called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_ReceiveMarker(reader.ReadVector2(), reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Parameterless; the message carries only its header.
    /// </summary>
    protected static void InvokeRpcRpc_SendLocalMarkerToEveryone(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SendLocalMarkerToEveryone called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SendLocalMarkerToEveryone();
    }

    /// <summary>
    /// One packed unsigned integer, the smallest non-empty payload in this class.
    /// </summary>
    protected static void InvokeRpcRpc_RemoveMarker(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_RemoveMarker called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_RemoveMarker(reader.ReadPackedUInt32());
    }

    /// <summary>
    /// String then network id.
    /// </summary>
    protected static void InvokeRpcRpc_IncrementPeriodicQuestDayPassed(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_IncrementPeriodicQuestDayPassed called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_IncrementPeriodicQuestDayPassed(reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// String then network id, same as Rpc_IncrementPeriodicQuestDayPassed.
    /// </summary>
    protected static void InvokeRpcRpc_IncrementTimeLimitedTaskDayPassed(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_IncrementTimeLimitedTaskDayPassed called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_IncrementTimeLimitedTaskDayPassed(reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// String, a timestamp sent as a packed unsigned integer, then network id; the packed form
    /// spends more bytes as the value grows.
    /// </summary>
    protected static void InvokeRpcRpc_SetTimeLimitedTaskTimeStamp(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_SetTimeLimitedTaskTimeStamp called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetTimeLimitedTaskTimeStamp(reader.ReadString(), reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// String then network id.
    /// </summary>
    protected static void InvokeRpcRpc_ResetTimeLimitedTaskTimeData(UnityEngine.Networking.NetworkBehaviour obj, UnityEngine.Networking.NetworkReader reader)
    {
        if (!UnityEngine.Networking.NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC Rpc_ResetTimeLimitedTaskTimeData called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_ResetTimeLimitedTaskTimeData(reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Server-side sender that frames a Rpc_DomesticateCreatureUpdate message: header, the
    /// DomesticateCreatureInfo struct, an owner id and a silent flag.
    /// </summary>
    public void CallRpc_DomesticateCreatureUpdate(DomesticateCreatureInfo info, UnityEngine.Networking.NetworkInstanceId owner, bool silent)
    {
        // Senders need NetworkServer.active; when it is false, as on a pure client, the call logs
        // an error and nothing is written or sent.
        if (!UnityEngine.Networking.NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function Rpc_DomesticateCreatureUpdate called on client.");
            return;
        }

        // A fresh writer per call, so no buffer is shared between concurrent sends.
        UnityEngine.Networking.NetworkWriter writer = new UnityEngine.Networking.NetworkWriter();
        // Reserves two bytes at the start of the buffer for the message length, which
        // SendRPCInternal fills in once the full payload size is known; removing it shifts every
        // header field.
        writer.Write((short)0);
        // Marks the message as an RPC so the receiving side routes it to RPC dispatch.
        writer.Write(UnityEngine.Networking.MsgType.Rpc);
        // The kRpc constant selects which invoker the receiver runs; it must match the id the
        // receiver has registered for Rpc_DomesticateCreatureUpdate.
        writer.WritePackedUInt32((uint)kRpcRpc_DomesticateCreatureUpdate);
        // Writes the netId of this object's NetworkIdentity so the receiver can find the matching
        // WorldSync; GetComponent is looked up on every call.
        writer.Write(GetComponent<UnityEngine.Networking.NetworkIdentity>().netId);
        // The struct is written by its generated writer, whose field order must equal that of the
        // matching generated reader.
        Unity.GeneratedNetworkCode._WriteDomesticateCreatureInfo_None(writer, info);
        writer.Write(owner);
        // The silent flag is the last field, so a receiver reads it only after the owner id.
        writer.Write(silent);
        // Channel 0 is used for every sender in this class; the name string is passed along with
        // the buffer.
        SendRPCInternal(writer, 0, "Rpc_DomesticateCreatureUpdate");
    }

    /// <summary>
    /// Header, then a string window id, a boolean state and the sender's instance id.
    /// </summary>
    public void CallRpc_UniqWindowAction(string windowId, bool state, UnityEngine.Networking.NetworkInstanceId sender)
    {
        if (!UnityEngine.Networking.NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function Rpc_UniqWindowAction called on client.");
            return;
        }

        UnityEngine.Networking.NetworkWriter writer = new UnityEngine.Networking.NetworkWriter();
        writer.Write((short)0);
        writer.Write(UnityEngine.Networking.MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpc_UniqWindowAction);
        writer.Write(GetComponent<UnityEngine.Networking.NetworkIdentity>().netId);
        // The string carries its own length prefix, letting the receiver locate the bool and id
        // that follow.
        writer.Write(windowId);
        writer.Write(state);
        writer.Write(sender);
        SendRPCInternal(writer, 0, "Rpc_UniqWindowAction");
    }

    /// <summary>
    /// Header, then a boolean state and the sender's instance id.
    /// </summary>
    public void CallRpc_SetPolyOpened(bool state, UnityEngine.Networking.NetworkInstanceId sender)
    {
        if (!UnityEngine.Networking.NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function Rpc_SetPolyOpened called on client.");
            return;
        }

        UnityEngine.Networking.NetworkWriter writer = new UnityEngine.Networking.NetworkWriter();
        writer.Write((short)0);
        writer.Write(UnityEngine.Networking.MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpc_SetPolyOpened);
        writer.Write(GetComponent<UnityEngine.Networking.NetworkIdentity>().netId);
        writer.Write(state);
        writer.Write(sender);
        SendRPCInternal(writer, 0, "Rpc_SetPolyOpened");
    }

    /// <summary>
    /// Writes the owner's instance id before the packed uid, the reverse of the id-first order the
    /// invokers above read, so the receiving handler must read in this order.
    /// </summary>
    public void CallRpc_Owner(UnityEngine.Networking.NetworkInstanceId ownerId, uint uid)
    {
        if (!UnityEngine.Networking.NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function Rpc_Owner called on client.");
            return;
        }

        UnityEngine.Networking.NetworkWriter writer = new UnityEngine.Networking.NetworkWriter();
        writer.Write((short)0);
        writer.Write(UnityEngine.Networking.MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpc_Owner);
        writer.Write(GetComponent<UnityEngine.Networking.NetworkIdentity>().netId);
        writer.Write(ownerId);
        // Packed form, so a small uid such as 5 costs one byte.
        writer.WritePackedUInt32(uid);
        SendRPCInternal(writer, 0, "Rpc_Owner");
    }

    /// <summary>
    /// Smallest sender here: header plus one packed uid.
    /// </summary>
    public void CallRpc_Die(uint uid)
    {
        if (!UnityEngine.Networking.NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function Rpc_Die called on client.");
            return;
        }

        UnityEngine.Networking.NetworkWriter writer = new UnityEngine.Networking.NetworkWriter();
        writer.Write((short)0);
        writer.Write(UnityEngine.Networking.MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpc_Die);
        writer.Write(GetComponent<UnityEngine.Networking.NetworkIdentity>().netId);
        writer.WritePackedUInt32(uid);
        SendRPCInternal(writer, 0, "Rpc_Die");
    }

    /// <summary>
    /// Header, a join flag, then the sender's instance id.
    /// </summary>
    public void CallRpc_AssemblePlayer(bool join, UnityEngine.Networking.NetworkInstanceId sender)
    {
        if (!UnityEngine.Networking.NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function Rpc_AssemblePlayer called on client.");
            return;
        }

        UnityEngine.Networking.NetworkWriter writer = new UnityEngine.Networking.NetworkWriter();
        writer.Write((short)0);
        writer.Write(UnityEngine.Networking.MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpc_AssemblePlayer);
        writer.Write(GetComponent<UnityEngine.Networking.NetworkIdentity>().netId);
        writer.Write(join);
        writer.Write(sender);
        SendRPCInternal(writer, 0, "Rpc_AssemblePlayer");
    }

    /// <summary>
    /// Header, packed uid, occupied flag, then the sending id.
    /// </summary>
    public void CallRpc_Occupy(uint uid, bool isOccupied, UnityEngine.Networking.NetworkInstanceId sendeId)
    {
        if (!UnityEngine.Networking.NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function Rpc_Occupy called on client.");
            return;
        }

        UnityEngine.Networking.NetworkWriter writer = new UnityEngine.Networking.NetworkWriter();
        writer.Write((short)0);
        writer.Write(UnityEngine.Networking.MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpc_Occupy);
        writer.Write(GetComponent<UnityEngine.Networking.NetworkIdentity>().netId);
        writer.WritePackedUInt32(uid);
        writer.Write(isOccupied);
        writer.Write(sendeId);
        SendRPCInternal(writer, 0, "Rpc_Occupy");
    }

    /// <summary>
    /// Header, packed uid, a ChestItem array via the generated array writer, then the sending id.
    /// </summary>
    public void CallRpc_SetItems(uint uid, ChestItem[] items, UnityEngine.Networking.NetworkInstanceId sendeId)
    {
        if (!UnityEngine.Networking.NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function Rpc_SetItems called on client.");
            return;
        }

        UnityEngine.Networking.NetworkWriter writer = new UnityEngine.Networking.NetworkWriter();
        writer.Write((short)0);
        writer.Write(UnityEngine.Networking.MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpc_SetItems);
        writer.Write(GetComponent<UnityEngine.Networking.NetworkIdentity>().netId);
        writer.WritePackedUInt32(uid);
        // The array writer records how many elements follow so the reader can stop before the
        // trailing id.
        Unity.GeneratedNetworkCode._WriteArrayChestItem_None(writer, items);
        writer.Write(sendeId);
        // Sent on channel 0 like every other sender here, after the guard has confirmed the server
        // is active.
        SendRPCInternal(writer, 0, "Rpc_SetItems");
    }
}
