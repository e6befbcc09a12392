/*
 * Implements two halves of WorldSync's networked commands on the UnityEngine.Networking high-level
 * API: client-side senders and server-side receivers. Each CallCmd_ method runs only on an active
 * client. On a host it calls the matching Cmd_ method directly. Otherwise it serializes a command
 * message (a zero short, the Command message type, the packed command hash, this object's netId,
 * then the arguments in a fixed order) and passes it to SendCommandInternal with a channel index
 * and the command name. Each InvokeCmdCmd_ method runs only on an active server, casts the target
 * behaviour to WorldSync and reads the arguments back in the order and encoding they were written.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class WorldSync : NetworkBehaviour
{
    /// <summary>
    /// Asks the server to run Cmd_DomesticateCreatureRequest on this object. Every sender below
    /// follows the same three steps, so a change to this pattern must be made in all of them.
    /// </summary>
    public void CallCmd_DomesticateCreatureRequest(DomesticateCreatureInfo info, bool silent)
    {
        // NetworkClient.active is false when no client is running, for example on a dedicated
        // server. In that case nothing is sent or run, and the only effect is the logged error.
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_DomesticateCreatureRequest called on server.");
            return;
        }

        // On a host the client and the server are the same process, so the command body runs right
        // away without serialization. The server-side Cmd_ method is then called with the caller's
        // own argument objects.
        if (base.isServer)
        {
            this.Cmd_DomesticateCreatureRequest(info, silent);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        // Reserves a two-byte zero field at the head of the message, ahead of the message type.
        // Every sender in this file writes it first.
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        // The command hash constant tells the receiving side which command this is. It must match
        // the key the server uses to pick the matching InvokeCmdCmd_ method, or the message is
        // routed to the wrong handler or dropped.
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_DomesticateCreatureRequest);
        // The netId identifies which networked object the server should run the command on. It is
        // looked up through GetComponent each call rather than cached.
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The struct is written by a generated helper, so its field layout is defined there. The
        // server-side reader must consume exactly the same bytes before it reads the following
        // bool.
        Unity.GeneratedNetworkCode._WriteDomesticateCreatureInfo_None(networkWriter, info);
        networkWriter.Write(silent);
        // Channel index 0 is used by most senders here; the Wounded and Growl senders use channel
        // 1. The command name is passed along with the message.
        SendCommandInternal(networkWriter, 0, "Cmd_DomesticateCreatureRequest");
    }

    /// <summary>
    /// Sends a window identifier string plus a bool state. The string is written before the bool,
    /// and the receiver must read them in that order.
    /// </summary>
    public void CallCmd_UniqWindowAction(string windowId, bool state)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_UniqWindowAction called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_UniqWindowAction(windowId, state);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_UniqWindowAction);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The string goes through NetworkWriter's own string encoding.
        networkWriter.Write(windowId);
        networkWriter.Write(state);
        SendCommandInternal(networkWriter, 0, "Cmd_UniqWindowAction");
    }

    /// <summary>
    /// Sends a single bool, so after the header and netId the payload is one value.
    /// </summary>
    public void CallCmd_SetPolyOpened(bool state)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_SetPolyOpened called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_SetPolyOpened(state);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_SetPolyOpened);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(state);
        SendCommandInternal(networkWriter, 0, "Cmd_SetPolyOpened");
    }

    /// <summary>
    /// Sends one object uid. The same uid-only shape is used by Free, CloseDomesticateButton,
    /// CreateDomesticateButton, UndomesticateCreature and the Wounded and Growl senders.
    /// </summary>
    public void CallCmd_AddPretender(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_AddPretender called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_AddPretender(uid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_AddPretender);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // WritePackedUInt32 uses a variable-length encoding, so small uids take fewer bytes than a
        // fixed four-byte write. The reader must use ReadPackedUInt32 and not ReadUInt32.
        networkWriter.WritePackedUInt32(uid);
        SendCommandInternal(networkWriter, 0, "Cmd_AddPretender");
    }

    /// <summary>
    /// Sends a uid followed by an isDead flag, in that order.
    /// </summary>
    public void CallCmd_RemovePretender(uint uid, bool isDead)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_RemovePretender called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_RemovePretender(uid, isDead);
            return;
        }

        // Like every remote path, this allocates a new NetworkWriter per call.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_RemovePretender);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        networkWriter.Write(isDead);
        SendCommandInternal(networkWriter, 0, "Cmd_RemovePretender");
    }

    /// <summary>
    /// Sends a single join flag. TheCarReady and ChamberRoomReady send the same payload shape but
    /// use their own hash constants, so only the constant tells them apart on the wire.
    /// </summary>
    public void CallCmd_AssemblePlayer(bool join)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_AssemblePlayer called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_AssemblePlayer(join);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_AssemblePlayer);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(join);
        SendCommandInternal(networkWriter, 0, "Cmd_AssemblePlayer");
    }

    /// <summary>
    /// Sends a uid and a force flag; the flag follows the packed uid.
    /// </summary>
    public void CallCmd_Occupy(uint uid, bool force)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_Occupy called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_Occupy(uid, force);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_Occupy);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        networkWriter.Write(force);
        SendCommandInternal(networkWriter, 0, "Cmd_Occupy");
    }

    /// <summary>
    /// Sends only the uid.
    /// </summary>
    public void CallCmd_Free(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_Free called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_Free(uid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_Free);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        SendCommandInternal(networkWriter, 0, "Cmd_Free");
    }

    /// <summary>
    /// Sends a uid and an array of ChestItem. The array layout, including how its length is
    /// encoded, is defined by the generated _WriteArrayChestItem_None helper.
    /// </summary>
    public void CallCmd_SetItems(uint uid, ChestItem[] items)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_SetItems called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_SetItems(uid, items);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_SetItems);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // Because the array is written last, its length and elements end the message; a matching
        // reader must read the packed uid first.
        Unity.GeneratedNetworkCode._WriteArrayChestItem_None(networkWriter, items);
        SendCommandInternal(networkWriter, 0, "Cmd_SetItems");
    }

    /// <summary>
    /// Sends a uid and a state flag, in that order.
    /// </summary>
    public void CallCmd_SetShelterSmoke(uint uid, bool state)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_SetShelterSmoke called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_SetShelterSmoke(uid, state);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_SetShelterSmoke);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        networkWriter.Write(state);
        SendCommandInternal(networkWriter, 0, "Cmd_SetShelterSmoke");
    }

    /// <summary>
    /// Same wire shape as CallCmd_AssemblePlayer, a single bool, but under the TheCarReady hash.
    /// </summary>
    public void CallCmd_TheCarReady(bool join)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_TheCarReady called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_TheCarReady(join);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_TheCarReady);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(join);
        SendCommandInternal(networkWriter, 0, "Cmd_TheCarReady");
    }

    /// <summary>
    /// Same single-bool shape again, under the ChamberRoomReady hash.
    /// </summary>
    public void CallCmd_ChamberRoomReady(bool join)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_ChamberRoomReady called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_ChamberRoomReady(join);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_ChamberRoomReady);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(join);
        SendCommandInternal(networkWriter, 0, "Cmd_ChamberRoomReady");
    }

    /// <summary>
    /// Takes no arguments, so the message holds only the header fields and the netId. On a host the
    /// local call is made just the same.
    /// </summary>
    public void CallCmd_ChamberTimerStarted()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_ChamberTimerStarted called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_ChamberTimerStarted();
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_ChamberTimerStarted);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // Nothing beyond the netId is written, so the server learns only which command was sent
        // and on which object.
        SendCommandInternal(networkWriter, 0, "Cmd_ChamberTimerStarted");
    }

    /// <summary>
    /// Parameterless command; same shape as CallCmd_ChamberTimerStarted.
    /// </summary>
    public void CallCmd_SetZombieSpawner()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_SetZombieSpawner called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_SetZombieSpawner();
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_SetZombieSpawner);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 0, "Cmd_SetZombieSpawner");
    }

    /// <summary>
    /// Parameterless command; same shape as the two senders above.
    /// </summary>
    public void CallCmd_OpenResultWindow()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_OpenResultWindow called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_OpenResultWindow();
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_OpenResultWindow);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 0, "Cmd_OpenResultWindow");
    }

    /// <summary>
    /// Sends two uids, and the order matters. From is written first and to second, and the receiver
    /// must read them in that order or the two values swap.
    /// </summary>
    public void CallCmd_SyncCheck(uint from, uint to)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_SyncCheck called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_SyncCheck(from, to);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_SyncCheck);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(from);
        networkWriter.WritePackedUInt32(to);
        SendCommandInternal(networkWriter, 0, "Cmd_SyncCheck");
    }

    /// <summary>
    /// Sends one uid identifying which domesticate button the server should act on.
    /// </summary>
    public void CallCmd_CloseDomesticateButton(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_CloseDomesticateButton called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_CloseDomesticateButton(uid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_CloseDomesticateButton);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        SendCommandInternal(networkWriter, 0, "Cmd_CloseDomesticateButton");
    }

    /// <summary>
    /// Sends the creature uid.
    /// </summary>
    public void CallCmd_CreateDomesticateButton(uint creatureUid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_CreateDomesticateButton called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_CreateDomesticateButton(creatureUid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_CreateDomesticateButton);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(creatureUid);
        SendCommandInternal(networkWriter, 0, "Cmd_CreateDomesticateButton");
    }

    /// <summary>
    /// Sends the creature uid.
    /// </summary>
    public void CallCmd_UndomesticateCreature(uint creatureUid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_UndomesticateCreature called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_UndomesticateCreature(creatureUid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_UndomesticateCreature);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(creatureUid);
        SendCommandInternal(networkWriter, 0, "Cmd_UndomesticateCreature");
    }

    /// <summary>
    /// Sends two packed uids, the creature first and the follower second. Swapping them on either
    /// side would silently assign the wrong follower, since both have the same type.
    /// </summary>
    public void CallCmd_SetCreatureFollower(uint creatureUid, uint followerUid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_SetCreatureFollower called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_SetCreatureFollower(creatureUid, followerUid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_SetCreatureFollower);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(creatureUid);
        networkWriter.WritePackedUInt32(followerUid);
        SendCommandInternal(networkWriter, 0, "Cmd_SetCreatureFollower");
    }

    /// <summary>
    /// Sends a creature uid followed by the new name string.
    /// </summary>
    public void CallCmd_RenameCreature(uint creatureUid, string name)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_RenameCreature called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_RenameCreature(creatureUid, name);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_RenameCreature);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(creatureUid);
        // The name is written after the uid, so a reader takes the packed uid first and then the
        // string.
        networkWriter.Write(name);
        SendCommandInternal(networkWriter, 0, "Cmd_RenameCreature");
    }


    /// <summary>
    /// Sends a uid and an array of Vector3 points. The array encoding comes from the generated
    /// _WriteArrayVector3_None helper.
    /// </summary>
    public void CallCmd_SetTrajectory(uint uid, Vector3[] trajectory)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_SetTrajectory called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_SetTrajectory(uid, trajectory);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_SetTrajectory);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // The whole trajectory goes into one message, so message size grows with the number of
        // points.
        Unity.GeneratedNetworkCode._WriteArrayVector3_None(networkWriter, trajectory);
        SendCommandInternal(networkWriter, 0, "Cmd_SetTrajectory");
    }

    /// <summary>
    /// Sends a uid followed by a Vector3 position.
    /// </summary>
    public void CallCmd_SetPosition(uint uid, Vector3 position)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_SetPosition called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_SetPosition(uid, position);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_SetPosition);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // The position is written with NetworkWriter's Vector3 overload, as its three float
        // components.
        networkWriter.Write(position);
        SendCommandInternal(networkWriter, 0, "Cmd_SetPosition");
    }

    /// <summary>
    /// Sends a uid, a position and a target uid, in that order. The two uids sit on either side of
    /// the Vector3, so a reader must take packed uid, Vector3, packed uid.
    /// </summary>
    public void CallCmd_SetTarget(uint uid, Vector3 position, uint targetUid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_SetTarget called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_SetTarget(uid, position, targetUid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_SetTarget);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        networkWriter.Write(position);
        networkWriter.WritePackedUInt32(targetUid);
        SendCommandInternal(networkWriter, 0, "Cmd_SetTarget");
    }

    /// <summary>
    /// Sends one uid. Unlike the senders above, this and the next three pass channel index 1 to
    /// SendCommandInternal.
    /// </summary>
    public void CallCmd_WoundedStart(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_WoundedStart called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_WoundedStart(uid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_WoundedStart);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        // Channel 1 is used by all four Wounded and Growl senders; which delivery mode that index
        // maps to depends on the network configuration.
        SendCommandInternal(networkWriter, 1, "Cmd_WoundedStart");
    }

    /// <summary>
    /// Channel-1 counterpart of CallCmd_WoundedStart with the same uid payload.
    /// </summary>
    public void CallCmd_WoundedStop(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_WoundedStop called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_WoundedStop(uid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_WoundedStop);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        SendCommandInternal(networkWriter, 1, "Cmd_WoundedStop");
    }

    /// <summary>
    /// Sends one uid on channel 1.
    /// </summary>
    public void CallCmd_GrowlStart(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_GrowlStart called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_GrowlStart(uid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_GrowlStart);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        SendCommandInternal(networkWriter, 1, "Cmd_GrowlStart");
    }

    /// <summary>
    /// Sends one uid on channel 1.
    /// </summary>
    public void CallCmd_GrowlStop(uint uid)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError((object)"Command function Cmd_GrowlStop called on server.");
            return;
        }

        if (base.isServer)
        {
            this.Cmd_GrowlStop(uid);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Command);
        networkWriter.WritePackedUInt32((uint)WorldSync.kCmdCmd_GrowlStop);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32(uid);
        SendCommandInternal(networkWriter, 1, "Cmd_GrowlStop");
    }

    /// <summary>
    /// Receiving end for Cmd_GardenAdd: it reads two strings and a float and calls the command on
    /// the target object. C# evaluates arguments left to right, so the three reads take the fields
    /// in the order they appear in the call.
    /// </summary>
    protected static void InvokeCmdCmd_GardenAdd(NetworkBehaviour obj, NetworkReader reader)
    {
        // On a process where the server is not running, the command is ignored apart from the log,
        // and nothing is read from the reader. Every invoker below has the same guard.
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_GardenAdd called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_GardenAdd(reader.ReadString(), reader.ReadString(), reader.ReadSingle());
    }

    /// <summary>
    /// Reads one string and calls Cmd_GarderReset. The cast to WorldSync throws
    /// InvalidCastException if obj is a different NetworkBehaviour type.
    /// </summary>
    protected static void InvokeCmdCmd_GarderReset(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_GarderReset called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_GarderReset(reader.ReadString());
    }

    /// <summary>
    /// Reads a string and then a packed unsigned count, and passes the count on as an int. In the
    /// default unchecked context a value above 2147483647 comes out negative; for example
    /// 4294967295 becomes -1.
    /// </summary>
    protected static void InvokeCmdCmd_GardenSetItemCount(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_GardenSetItemCount called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_GardenSetItemCount(reader.ReadString(), (int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Nothing is read, because this command carries no arguments.
    /// </summary>
    protected static void InvokeCmdCmd_ReactorActivasion(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_ReactorActivasion called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_ReactorActivasion();
    }

    /// <summary>
    /// Reads a packed uid and then a bool, the same order a sender must write them.
    /// </summary>
    protected static void InvokeCmdCmd_SetShared(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_SetShared called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_SetShared(reader.ReadPackedUInt32(), reader.ReadBoolean());
    }

    /// <summary>
    /// Parameterless command; reads nothing.
    /// </summary>
    protected static void InvokeCmdCmd_ChamberClose(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_ChamberClose called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_ChamberClose();
    }

    /// <summary>
    /// Reads one bool and passes it to Cmd_FinalTurretShot.
    /// </summary>
    protected static void InvokeCmdCmd_FinalTurretShot(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_FinalTurretShot called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_FinalTurretShot(reader.ReadBoolean());
    }

    /// <summary>
    /// Parameterless command; reads nothing.
    /// </summary>
    protected static void InvokeCmdCmd_FinalTurretSeat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_FinalTurretSeat called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_FinalTurretSeat();
    }

    /// <summary>
    /// Parameterless command; reads nothing.
    /// </summary>
    protected static void InvokeCmdCmd_FinalTurretActivate(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_FinalTurretActivate called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_FinalTurretActivate();
    }

    /// <summary>
    /// Reads a string array through the generated _ReadArrayString_None helper. The sending side
    /// must have used the matching generated writer.
    /// </summary>
    protected static void InvokeCmdCmd_LauraChatSync(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_LauraChatSync called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_LauraChatSync(Unity.GeneratedNetworkCode._ReadArrayString_None(reader));
    }

    /// <summary>
    /// Parameterless command; reads nothing.
    /// </summary>
    protected static void InvokeCmdCmd_CallReceiveData(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_CallReceiveData called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_CallReceiveData();
    }

    /// <summary>
    /// Reads a ResultsPlayerInfo with the generated reader. Its field layout is defined by that
    /// helper and the matching writer, not here.
    /// </summary>
    protected static void InvokeCmdCmd_ReceiveResultData(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_ReceiveResultData called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_ReceiveResultData(Unity.GeneratedNetworkCode._ReadResultsPlayerInfo_None(reader));
    }

    /// <summary>
    /// Reads a Vector2 and then a packed uid. The sender must write the Vector2 first.
    /// </summary>
    protected static void InvokeCmdCmd_SendMarkerToEveryone(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_SendMarkerToEveryone called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_SendMarkerToEveryone(reader.ReadVector2(), reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Parameterless command; reads nothing.
    /// </summary>
    protected static void InvokeCmdCmd_RequestMarkers(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_RequestMarkers called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_RequestMarkers();
    }

    /// <summary>
    /// Reads the packed uid of the marker to remove.
    /// </summary>
    protected static void InvokeCmdCmd_RemoveMarker(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_RemoveMarker called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_RemoveMarker(reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Reads one string and passes it to Cmd_IncrementPeriodicQuestDayPassed.
    /// </summary>
    protected static void InvokeCmdCmd_IncrementPeriodicQuestDayPassed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_IncrementPeriodicQuestDayPassed called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_IncrementPeriodicQuestDayPassed(reader.ReadString());
    }

    /// <summary>
    /// Reads one string and passes it to Cmd_IncrementTimeLimitedTaskDayPassed.
    /// </summary>
    protected static void InvokeCmdCmd_IncrementTimeLimitedTaskDayPassed(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_IncrementTimeLimitedTaskDayPassed called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_IncrementTimeLimitedTaskDayPassed(reader.ReadString());
    }

    /// <summary>
    /// Reads a string and then a packed uint. Unlike the garden count, the packed value is passed
    /// on unsigned, so its full range reaches Cmd_SetTimeLimitedTaskTimeStamp.
    /// </summary>
    protected static void InvokeCmdCmd_SetTimeLimitedTaskTimeStamp(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_SetTimeLimitedTaskTimeStamp called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_SetTimeLimitedTaskTimeStamp(reader.ReadString(), reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Reads one string and passes it to Cmd_ResetTimeLimitedTaskTimeData.
    /// </summary>
    protected static void InvokeCmdCmd_ResetTimeLimitedTaskTimeData(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError((object)"Command Cmd_ResetTimeLimitedTaskTimeData called on client.");
            return;
        }
        ((WorldSync)obj).Cmd_ResetTimeLimitedTaskTimeData(reader.ReadString());
    }
}
