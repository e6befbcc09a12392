/*
 * Defines a fixed set of network message types. Each one is a single object that pairs a short id
 * with a display name. Every static field is built by the private constructor, which records the
 * object in a shared table keyed by its id. The ids are chained, so each field is one above the
 * field before it. An instance converts implicitly to its short, and an explicit cast turns a
 * short back into the registered instance, or null for an unknown id.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomMsgType
{
    /// <summary>
    /// Table that maps each id to its instance; the constructor fills it. Static initializers run
    /// in textual order, so this line must stay above every message field. If it moved below them,
    /// the constructors would run against a null table and type initialization would throw.
    /// </summary>
    private static Dictionary<short, CustomMsgType> allTypes = new Dictionary<short, CustomMsgType>();
    /// <summary>
    /// Every later id is derived from this 100. The string passed here, not the field name, is what
    /// ToString and the duplicate-id log report.
    /// </summary>
    public static CustomMsgType CustomAddPlayer = new CustomMsgType(100, "CustomMsgType");
    /// <summary>
    /// The previous field converts implicitly to short, the addition is done in int, and the cast
    /// brings the result back to short. So 100 + 1 gives RequestWorld 101, then SendWorldSeed 102,
    /// and so on. Inserting or reordering a line shifts the id of every field after it.
    /// </summary>
    public static CustomMsgType RequestWorld = new CustomMsgType((short)(CustomAddPlayer + 1), "RequestWorld");
    public static CustomMsgType SendWorldSeed = new CustomMsgType((short)(RequestWorld + 1), "SendWorldSeed");
    public static CustomMsgType ChangeWeather = new CustomMsgType((short)(SendWorldSeed + 1), "ChangeWeather");
    public static CustomMsgType PickUpRequest = new CustomMsgType((short)(ChangeWeather + 1), "PickUpRequest");
    public static CustomMsgType PickUpAnswer = new CustomMsgType((short)(PickUpRequest + 1), "PickUpAnswer");
    public static CustomMsgType SendWorldChunk = new CustomMsgType((short)(PickUpAnswer + 1), "SendWorldChunk");
    public static CustomMsgType ChangeObjectStatAnswer = new CustomMsgType((short)(SendWorldChunk + 1), "ChangeObjectStatAnswer");
    public static CustomMsgType ChangeObjectStatRequest = new CustomMsgType((short)(ChangeObjectStatAnswer + 1), "ChangeObjectStatRequest");
    public static CustomMsgType PlayerConnected = new CustomMsgType((short)(ChangeObjectStatRequest + 1), "PlayerConnected");
    public static CustomMsgType LobbyInfo = new CustomMsgType((short)(PlayerConnected + 1), "LobbyInfo");
    public static CustomMsgType OnPlayerReadyToServer = new CustomMsgType((short)(LobbyInfo + 1), "OnPlayerReadyToServer");
    public static CustomMsgType OnPlayerReadyToClient = new CustomMsgType((short)(OnPlayerReadyToServer + 1), "OnPlayerReadyToClient");
    public static CustomMsgType LobbyPlayerAdded = new CustomMsgType((short)(OnPlayerReadyToClient + 1), "LobbyPlayerAdded");
    public static CustomMsgType LobbyPlayerRemoved = new CustomMsgType((short)(LobbyPlayerAdded + 1), "LobbyPlayerRemoved");
    public static CustomMsgType LightCampfireAnswer = new CustomMsgType((short)(LobbyPlayerRemoved + 1), "LightCampfireAnswer");
    public static CustomMsgType LightCampfireRequest = new CustomMsgType((short)(LightCampfireAnswer + 1), "LightCampfireRequest");
    public static CustomMsgType ChatMessageClient = new CustomMsgType((short)(LightCampfireRequest + 1), "ChatMessageClient");
    public static CustomMsgType ChatMessageServer = new CustomMsgType((short)(ChatMessageClient + 1), "ChatMessageServer");
    /// <summary>
    /// The name string here differs from the field name, as it also does for PlayerListRequest.
    /// Logs and ToString show the string.
    /// </summary>
    public static CustomMsgType PlayerListUpdate = new CustomMsgType((short)(ChatMessageServer + 1), "RegisterPlayerIndex");
    public static CustomMsgType DoorStateServer = new CustomMsgType((short)(PlayerListUpdate + 1), "DoorStateServer");
    public static CustomMsgType DoorStateClient = new CustomMsgType((short)(DoorStateServer + 1), "DoorStateClient");
    public static CustomMsgType GetDoorState = new CustomMsgType((short)(DoorStateClient + 1), "GetDoorState");
    public static CustomMsgType RequestBuildUpdate = new CustomMsgType((short)(GetDoorState + 1), "RequestBuildUpdate");
    public static CustomMsgType ResponseBuildUpdate = new CustomMsgType((short)(RequestBuildUpdate + 1), "ResponseBuildUpdate");
    public static CustomMsgType RequestTaskComplete = new CustomMsgType((short)(ResponseBuildUpdate + 1), "RequestTaskComplete");
    public static CustomMsgType ResponseTaskComplete = new CustomMsgType((short)(RequestTaskComplete + 1), "ResponseTaskComplete");
    public static CustomMsgType RequestMapOpened = new CustomMsgType((short)(ResponseTaskComplete + 1), "RequestMapOpened");
    public static CustomMsgType ResponseMapOpened = new CustomMsgType((short)(RequestMapOpened + 1), "ResponseMapOpened");
    public static CustomMsgType RequestWorldChanges = new CustomMsgType((short)(ResponseMapOpened + 1), "RequestWorldChanges");
    public static CustomMsgType PlayerListRequest = new CustomMsgType((short)(RequestWorldChanges + 1), "RequestSelectorIndex");
    public static CustomMsgType ServerChunksSent = new CustomMsgType((short)(PlayerListRequest + 1), "ServerChunksSent");
    public static CustomMsgType ClientResendChunks = new CustomMsgType((short)(ServerChunksSent + 1), "ClientResendChunks");
    public static CustomMsgType CustomScene = new CustomMsgType((short)(ClientResendChunks + 1), "CustomScene");
    public static CustomMsgType ServerQuit = new CustomMsgType((short)(CustomScene + 1), "ServerQuit");
    public static CustomMsgType GetEffectToServer = new CustomMsgType((short)(ServerQuit + 1), "GetEffectToServer");
    public static CustomMsgType GetEffectToClient = new CustomMsgType((short)(GetEffectToServer + 1), "GetEffectToClient");
    //net tools
    public static CustomMsgType RTTSend = new CustomMsgType((short)(GetEffectToClient + 1), "RTTSend");
    public static CustomMsgType RTTGet = new CustomMsgType((short)(RTTSend + 1), "RTTGet");
    public static CustomMsgType KickMessage = new CustomMsgType((short)(RTTGet + 1), "KickMessage");
    public static CustomMsgType PlayerLobbyReplacedServer = new CustomMsgType((short)(KickMessage + 1), "PlayerLobbyReplacedServer");
    public static CustomMsgType PlayerLobbyReplacedClient = new CustomMsgType((short)(PlayerLobbyReplacedServer + 1), "PlayerLobbyReplacedClient");
    public static CustomMsgType HostStartGame = new CustomMsgType((short)(PlayerLobbyReplacedClient + 1), "HostStartGame");
    public static CustomMsgType ResumeGameRequest = new CustomMsgType((short)(HostStartGame + 1), "ResumeGameRequest");
    public static CustomMsgType ResumeGame = new CustomMsgType((short)(ResumeGameRequest + 1), "ResumeGame");
    public static CustomMsgType FreezeGame = new CustomMsgType((short)(ResumeGame + 1), "FreezeGame");
    //Quest System Messages
    public static CustomMsgType RequestAdditionalQuestData = new CustomMsgType((short)(FreezeGame + 1), "RequestAdditionalQuestData");
    public static CustomMsgType ResponseAdditionalQuestData = new CustomMsgType((short)(RequestAdditionalQuestData + 1), "ResponseAdditionalQuestData");
    public static CustomMsgType RequestNotifyEvent = new CustomMsgType((short)(ResponseAdditionalQuestData + 1), "RequestNotifyEvent");
    /// <summary>
    /// Last link in the chain. Fifty fields counted from 100 give this one 149, far below
    /// short.MaxValue, so the casts never wrap.
    /// </summary>
    public static CustomMsgType ResponseNotifyEvent = new CustomMsgType((short)(RequestNotifyEvent + 1), "ResponseNotifyEvent");

    /// <summary>
    /// Id fixed at construction; the implicit conversion to short returns it.
    /// </summary>
    private readonly short value;
    private readonly string name;

    /// <summary>
    /// Private, so instances can only be created by the static fields of this class.
    /// </summary>
    private CustomMsgType(short value, string name)
    {
        // Both fields are set before the duplicate check, so the log line built through ToString
        // already contains the name.
        this.value = value;
        this.name = name;
        // On a repeated id the first registered object keeps the table entry. The later object
        // still lives in its own field, but casting the short back yields the first one.
        if (allTypes.ContainsKey(value))
        {
            Debug.LogError("Duplicate message type: " + ToString());
            return;
        }
        allTypes[value] = this;
    }

    /// <summary>
    /// Looks up a short in the table. An id that was never registered, such as 99 or 150, gives
    /// null rather than throwing, so callers have to check the result.
    /// </summary>
    public static explicit operator CustomMsgType(short value)
    {
        if (!allTypes.ContainsKey(value))
            return null;
        return allTypes[value];
    }

    /// <summary>
    /// Lets an instance stand wherever a short is expected; this is what makes the "+ 1" chain
    /// above compile. A null instance throws NullReferenceException here, since its value field is
    /// read.
    /// </summary>
    public static implicit operator short(CustomMsgType msgType)
    {
        return msgType.value;
    }

    /// <summary>
    /// Returns the constructor's name string, not the field name or the id.
    /// </summary>
    public override string ToString()
    {
        return name;
    }
}
