/*
 * Carries WorldSync's remote calls in both directions. Each CallCmd_ method asks the server to run
 * the matching Cmd_ method. On a host it calls that method directly; otherwise it writes a command
 * message addressed to this object's network id and sends it. Each InvokeRpcRpc_ method runs on a
 * client when an RPC message arrives. It reads the arguments from the NetworkReader and calls the
 * matching Rpc_ method on the WorldSync instance. The message layout depends only on field order,
 * so every write and read here must match the code on the other end exactly.
 */
using Unity;
using UnityEngine.Networking;
using UnityEngine;

public partial class WorldSync : NetworkBehaviour
{
    /// <summary>
    /// Asks the server to run Cmd_GarderReset for the given id. Every sender in this class follows
    /// the same steps; only the payload written after the net id differs.
    /// </summary>
    public void CallCmd_GarderReset(string id)
    {
        // With no active client there is no connection to send on. A process running only as a
        // server logs the error and drops the request rather than sending anything.
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_GarderReset called on server.");
            return;
        }
        // On a host, the client and server live in one process. The command runs locally and
        // synchronously, and nothing is serialized or sent.
        if (isServer)
        {
            Cmd_GarderReset(id);
            return;
        }
        // A fresh writer is made for each call, so two commands never share a buffer.
        NetworkWriter networkWriter = new NetworkWriter();
        // Reserves two bytes at the start for the message size, which is written into this slot
        // when the message is finished for sending. Every later field is read relative to it, so
        // removing it would shift the whole message.
        networkWriter.Write((short)0);
        // The message type sends this to the receiving connection's command handling rather than
        // to another message handler.
        networkWriter.Write(MsgType.Command);
        // Command id, written as a variable-length unsigned int. The receiver uses it to choose
        // which Cmd_ handler runs, so each sender must write the constant that belongs to it.
        networkWriter.WritePackedUInt32((uint)kCmdCmd_GarderReset);
        // Lets the server find this same WorldSync instance. GetComponent runs on every call and
        // relies on a NetworkIdentity being on this GameObject.
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The only argument, written after the net id. The server reads it back at exactly this
        // position.
        networkWriter.Write(id);
        // Sends on channel 0. The name string labels the message for diagnostics; routing uses the
        // id written above.
        SendCommandInternal(networkWriter, 0, "Cmd_GarderReset");
    }

    /// <summary>
    /// Sends a place id string and then a count.
    /// </summary>
    public void CallCmd_GardenSetItemCount(string placeId, int count)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_GardenSetItemCount called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_GardenSetItemCount(placeId, count);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_GardenSetItemCount);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(placeId);
        // The cast keeps the bits. A count from 0 to 240 fits in one packed byte, while a negative
        // count such as -1 becomes 4294967295 and is sent in the longest packed form.
        networkWriter.WritePackedUInt32((uint)count);
        SendCommandInternal(networkWriter, 0, "Cmd_GardenSetItemCount");
    }

    /// <summary>
    /// Takes no arguments, so the message ends right after the net id.
    /// </summary>
    public void CallCmd_ReactorActivasion()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_ReactorActivasion called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_ReactorActivasion();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_ReactorActivasion);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 0, "Cmd_ReactorActivasion");
    }

    /// <summary>
    /// Sends a packed uid followed by a one-byte boolean. The server must read them in that order.
    /// </summary>
    public void CallCmd_SetShared(uint uid, bool state)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_SetShared called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_SetShared(uid, state);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_SetShared);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // uid is already a uint, so it is packed without a cast.
        networkWriter.WritePackedUInt32(uid);
        networkWriter.Write(state);
        SendCommandInternal(networkWriter, 0, "Cmd_SetShared");
    }

    /// <summary>
    /// Takes no arguments; only the command id and the name string differ from
    /// CallCmd_ReactorActivasion.
    /// </summary>
    public void CallCmd_ChamberClose()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_ChamberClose called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_ChamberClose();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_ChamberClose);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 0, "Cmd_ChamberClose");
    }

    /// <summary>
    /// The isLeft flag, written as a single boolean, is the only payload.
    /// </summary>
    public void CallCmd_FinalTurretShot(bool isLeft)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_FinalTurretShot called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_FinalTurretShot(isLeft);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_FinalTurretShot);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(isLeft);
        SendCommandInternal(networkWriter, 0, "Cmd_FinalTurretShot");
    }

    /// <summary>
    /// Takes no arguments; the message carries only the header and the net id.
    /// </summary>
    public void CallCmd_FinalTurretSeat()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_FinalTurretSeat called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_FinalTurretSeat();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_FinalTurretSeat);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 0, "Cmd_FinalTurretSeat");
    }

    /// <summary>
    /// Takes no arguments and has the same shape as CallCmd_FinalTurretSeat, apart from the command
    /// id.
    /// </summary>
    public void CallCmd_FinalTurretActivate()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_FinalTurretActivate called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_FinalTurretActivate();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_FinalTurretActivate);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 0, "Cmd_FinalTurretActivate");
    }

    /// <summary>
    /// Sends a whole string array. On a host the array goes straight to Cmd_LauraChatSync with no
    /// serialization.
    /// </summary>
    public void CallCmd_LauraChatSync(string[] chatlog)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_LauraChatSync called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_LauraChatSync(chatlog);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_LauraChatSync);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The array layout comes from GeneratedNetworkCode._WriteArrayString_None. The server-side
        // reader has to use the matching layout, or later fields would be misread.
        GeneratedNetworkCode._WriteArrayString_None(networkWriter, chatlog);
        SendCommandInternal(networkWriter, 0, "Cmd_LauraChatSync");
    }

    /// <summary>
    /// Takes no arguments; it only asks the server to run Cmd_CallReceiveData for this object.
    /// </summary>
    public void CallCmd_CallReceiveData()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_CallReceiveData called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_CallReceiveData();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_CallReceiveData);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 0, "Cmd_CallReceiveData");
    }

    /// <summary>
    /// Sends a ResultsPlayerInfo. On a host, info is handed to Cmd_ReceiveResultData directly, with
    /// no serialization round trip.
    /// </summary>
    public void CallCmd_ReceiveResultData(ResultsPlayerInfo info)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_ReceiveResultData called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_ReceiveResultData(info);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_ReceiveResultData);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // GeneratedNetworkCode._WriteResultsPlayerInfo_None decides which fields of info go on the
        // wire and in what order.
        GeneratedNetworkCode._WriteResultsPlayerInfo_None(networkWriter, info);
        SendCommandInternal(networkWriter, 0, "Cmd_ReceiveResultData");
    }

    /// <summary>
    /// Sends a marker position and its owner uid.
    /// </summary>
    public void CallCmd_SendMarkerToEveryone(Vector2 pos, uint ownerUid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_SendMarkerToEveryone called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_SendMarkerToEveryone(pos, ownerUid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_SendMarkerToEveryone);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // A Vector2 is written as its two float components, x then y, before the owner uid.
        networkWriter.Write(pos);
        networkWriter.WritePackedUInt32(ownerUid);
        SendCommandInternal(networkWriter, 0, "Cmd_SendMarkerToEveryone");
    }

    /// <summary>
    /// Takes no arguments; it only asks the server to run Cmd_RequestMarkers for this object.
    /// </summary>
    public void CallCmd_RequestMarkers()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_RequestMarkers called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_RequestMarkers();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_RequestMarkers);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 0, "Cmd_RequestMarkers");
    }

    /// <summary>
    /// The owner uid, sent packed, is the only payload.
    /// </summary>
    public void CallCmd_RemoveMarker(uint ownerUid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_RemoveMarker called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_RemoveMarker(ownerUid);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_RemoveMarker);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(ownerUid);
        SendCommandInternal(networkWriter, 0, "Cmd_RemoveMarker");
    }

    /// <summary>
    /// Sends one quest id string after the net id.
    /// </summary>
    public void CallCmd_IncrementPeriodicQuestDayPassed(string questId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_IncrementPeriodicQuestDayPassed called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_IncrementPeriodicQuestDayPassed(questId);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_IncrementPeriodicQuestDayPassed);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(questId);
        SendCommandInternal(networkWriter, 0, "Cmd_IncrementPeriodicQuestDayPassed");
    }

    /// <summary>
    /// Has the same layout as CallCmd_IncrementPeriodicQuestDayPassed, with a task id in place of
    /// the quest id.
    /// </summary>
    public void CallCmd_IncrementTimeLimitedTaskDayPassed(string taskId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_IncrementTimeLimitedTaskDayPassed called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_IncrementTimeLimitedTaskDayPassed(taskId);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_IncrementTimeLimitedTaskDayPassed);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(taskId);
        SendCommandInternal(networkWriter, 0, "Cmd_IncrementTimeLimitedTaskDayPassed");
    }

    /// <summary>
    /// Sends the task id string first, then startCycleTime packed. startCycleTime is already a
    /// uint, so no cast is needed.
    /// </summary>
    public void CallCmd_SetTimeLimitedTaskTimeStamp(string taskId, uint startCycleTime)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_SetTimeLimitedTaskTimeStamp called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_SetTimeLimitedTaskTimeStamp(taskId, startCycleTime);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_SetTimeLimitedTaskTimeStamp);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(taskId);
        networkWriter.WritePackedUInt32(startCycleTime);
        SendCommandInternal(networkWriter, 0, "Cmd_SetTimeLimitedTaskTimeStamp");
    }

    /// <summary>
    /// Sends only the task id. Its layout matches CallCmd_IncrementTimeLimitedTaskDayPassed, but it
    /// carries a different command id.
    /// </summary>
    public void CallCmd_ResetTimeLimitedTaskTimeData(string taskId)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function Cmd_ResetTimeLimitedTaskTimeData called on server.");
            return;
        }
        if (isServer)
        {
            Cmd_ResetTimeLimitedTaskTimeData(taskId);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)kCmdCmd_ResetTimeLimitedTaskTimeData);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(taskId);
        SendCommandInternal(networkWriter, 0, "Cmd_ResetTimeLimitedTaskTimeData");
    }

    /// <summary>
    /// Client-side entry for Rpc_DomesticateCreatureUpdate. It reads a DomesticateCreatureInfo
    /// through its helper, then a network id, then a boolean. C# evaluates arguments left to right,
    /// so the reads happen in parameter order. obj is cast to WorldSync, which throws
    /// InvalidCastException for any other behaviour type.
    /// </summary>
    protected static void InvokeRpcRpc_DomesticateCreatureUpdate(NetworkBehaviour obj, NetworkReader reader)
    {
        // Invokers do their work only where a client is active. Otherwise they log the error and
        // return without reading anything.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_DomesticateCreatureUpdate called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_DomesticateCreatureUpdate(GeneratedNetworkCode._ReadDomesticateCreatureInfo_None(reader), reader.ReadNetworkId(), reader.ReadBoolean());
    }

    /// <summary>
    /// Reads a string, a boolean and a network id, in that order.
    /// </summary>
    protected static void InvokeRpcRpc_UniqWindowAction(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_UniqWindowAction called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_UniqWindowAction(reader.ReadString(), reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a boolean and then a network id.
    /// </summary>
    protected static void InvokeRpcRpc_SetPolyOpened(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SetPolyOpened called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetPolyOpened(reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads the network id first and the packed uint second. Rpc_CloseDomesticateButton reads the
    /// same two kinds of field in the opposite order.
    /// </summary>
    protected static void InvokeRpcRpc_Owner(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_Owner called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Owner(reader.ReadNetworkId(), reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Reads a single packed uint and no network id.
    /// </summary>
    protected static void InvokeRpcRpc_Die(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_Die called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Die(reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Reads a boolean and then a network id, the same layout as Rpc_SetPolyOpened.
    /// </summary>
    protected static void InvokeRpcRpc_AssemblePlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_AssemblePlayer called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_AssemblePlayer(reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, a boolean, then a network id.
    /// </summary>
    protected static void InvokeRpcRpc_Occupy(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_Occupy called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Occupy(reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, then a ChestItem array through its helper, then a network id. The array
    /// has to be read completely before the network id can be reached.
    /// </summary>
    protected static void InvokeRpcRpc_SetItems(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SetItems called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetItems(reader.ReadPackedUInt32(), GeneratedNetworkCode._ReadArrayChestItem_None(reader), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, a boolean, then a network id, the same layout as Rpc_Occupy.
    /// </summary>
    protected static void InvokeRpcRpc_SetShelterSmoke(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SetShelterSmoke called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetShelterSmoke(reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a boolean and then a network id.
    /// </summary>
    protected static void InvokeRpcRpc_TheCarReady(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_TheCarReady called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_TheCarReady(reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a boolean and then a network id, the same layout as Rpc_TheCarReady.
    /// </summary>
    protected static void InvokeRpcRpc_ChamberRoomReady(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_ChamberRoomReady called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_ChamberRoomReady(reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Carries no payload, so the reader is never touched.
    /// </summary>
    protected static void InvokeRpcRpc_ChamberTimerStarted(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_ChamberTimerStarted called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_ChamberTimerStarted();
    }

    /// <summary>
    /// Reads only a network id.
    /// </summary>
    protected static void InvokeRpcRpc_SetZombieSpawner(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SetZombieSpawner called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetZombieSpawner(reader.ReadNetworkId());
    }

    /// <summary>
    /// Carries no payload, so the reader is never touched.
    /// </summary>
    protected static void InvokeRpcRpc_OpenResultWindow(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_OpenResultWindow called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_OpenResultWindow();
    }

    /// <summary>
    /// Reads a uint array, then a string array, then two packed uints. Because the two arrays come
    /// first, the uints can only be found once both arrays have been read in full.
    /// </summary>
    protected static void InvokeRpcRpc_SyncCheck(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SyncCheck called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SyncCheck(GeneratedNetworkCode._ReadArrayUInt32_None(reader), GeneratedNetworkCode._ReadArrayString_None(reader), reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Reads a packed uint followed by a network id.
    /// </summary>
    protected static void InvokeRpcRpc_CloseDomesticateButton(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_CloseDomesticateButton called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_CloseDomesticateButton(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint and a network id, the same layout as Rpc_CloseDomesticateButton.
    /// </summary>
    protected static void InvokeRpcRpc_CreateDomesticateButton(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_CreateDomesticateButton called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_CreateDomesticateButton(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint followed by a network id.
    /// </summary>
    protected static void InvokeRpcRpc_UndomesticateCreature(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_UndomesticateCreature called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_UndomesticateCreature(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads two packed uints and then a network id. The first uint goes to the handler's first
    /// parameter and the second to its second.
    /// </summary>
    protected static void InvokeRpcRpc_SetCreatureFollower(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SetCreatureFollower called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetCreatureFollower(reader.ReadPackedUInt32(), reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, a string, then a network id.
    /// </summary>
    protected static void InvokeRpcRpc_RenameCreature(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_RenameCreature called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_RenameCreature(reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, then a Vector3 array through its helper, then a network id.
    /// </summary>
    protected static void InvokeRpcRpc_SetTrajectory(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SetTrajectory called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetTrajectory(reader.ReadPackedUInt32(), GeneratedNetworkCode._ReadArrayVector3_None(reader), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, one Vector3 as three floats, then a network id.
    /// </summary>
    protected static void InvokeRpcRpc_SetPosition(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SetPosition called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetPosition(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, a Vector3, a second packed uint, then a network id.
    /// </summary>
    protected static void InvokeRpcRpc_SetTarget(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_SetTarget called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_SetTarget(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint followed by a network id.
    /// </summary>
    protected static void InvokeRpcRpc_WoundedStart(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_WoundedStart called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_WoundedStart(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint and a network id, the same layout as Rpc_WoundedStart.
    /// </summary>
    protected static void InvokeRpcRpc_WoundedStop(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_WoundedStop called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_WoundedStop(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint followed by a network id.
    /// </summary>
    protected static void InvokeRpcRpc_GrowlStart(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_GrowlStart called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_GrowlStart(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint and a network id, the same layout as Rpc_GrowlStart.
    /// </summary>
    protected static void InvokeRpcRpc_GrowlStop(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_GrowlStop called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_GrowlStop(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint followed by a network id.
    /// </summary>
    protected static void InvokeRpcRpc_EatStop(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_EatStop called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_EatStop(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint and a network id, the same layout as Rpc_EatStop.
    /// </summary>
    protected static void InvokeRpcRpc_EatStart(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_EatStart called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_EatStart(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, a Vector3, a boolean, then a network id.
    /// </summary>
    protected static void InvokeRpcRpc_Attack(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_Attack called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_Attack(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, a Vector3, a boolean and a network id, the same layout as Rpc_Attack.
    /// </summary>
    protected static void InvokeRpcRpc_YetiSkill(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_YetiSkill called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_YetiSkill(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadBoolean(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint followed by a network id.
    /// </summary>
    protected static void InvokeRpcRpc_YetiRoar(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_YetiRoar called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_YetiRoar(reader.ReadPackedUInt32(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, a Vector3, then a network id.
    /// </summary>
    protected static void InvokeRpcRpc_CreateRock(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_CreateRock called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_CreateRock(reader.ReadPackedUInt32(), reader.ReadVector3(), reader.ReadNetworkId());
    }

    /// <summary>
    /// Reads a packed uint, a boolean, then a network id. This is the last invoker in the class and
    /// follows the same client-only guard.
    /// </summary>
    protected static void InvokeRpcRpc_HubMutantSkill(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC Rpc_HubMutantSkill called on server.");
            return;
        }
        ((WorldSync)obj).Rpc_HubMutantSkill(reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadNetworkId());
    }
}
