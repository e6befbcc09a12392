using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Marked Serializable so UNET's writer can send it as array elements inside PlayerNamesMessage.
/// </summary>
[Serializable]
public class PlayerReference
{
    public int connId;
    public string characterName;

    public override string ToString()
    {
        return string.Format("id: {0}, name: {1}", connId, characterName);
    }
}

/// <summary>
/// UNET serializes the public fields of every MessageBase in declaration order. Reordering, adding
/// or retyping a field changes the wire layout, so sender and receiver must be built from the same
/// definition.
/// </summary>
public class PlayerNamesMessage : MessageBase
{
    public PlayerReference[] names;
}

public class BoolMessage : MessageBase
{
    public bool value;
}

public class UintMessage : MessageBase
{
    public uint value;
}

public class WorldMessage : MessageBase
{
    public int chunksCount;
    public int chunkNum;
    /// <summary>
    /// Defaults to (1,1) rather than zero, so a receiver reading bounds from an unfilled message
    /// never gets an empty area.
    /// </summary>
    public Vector2 bounds = Vector2.one; 
}

public class TestSeedMessage : MessageBase
{
    public int seed;
    public float time;
}

public class WeatherMessage : MessageBase
{
    public int weatherType;
    public int inGameHour;
    public float duration;
}

public class StringMessage : MessageBase
{
    /// <summary>
    /// Initialized to empty so an unassigned value is never null when the message is written.
    /// </summary>
    public string value = string.Empty;
}

public class RequestPlayerList : MessageBase
{
    /// <summary>
    /// -1 marks "not set"; UNET connection ids are never negative.
    /// </summary>
    public int connectionId = -1;
    public string playerName = string.Empty;
}

public class WorldChunks : MessageBase
{
    public int chunkIndex;
    public int allCount;
    /// <summary>
    /// One slice of the world payload. chunkIndex locates it within allCount slices, so the
    /// receiver can reassemble in order.
    /// </summary>
    public byte[] data;
}

public class ChangeStatMessage : MessageBase
{
    public int connId;
    public uint netId;
    public Index tilePos;
    public uint objectName;
    public string statName = string.Empty;
    public float additionalValue;
}

public class ReplaceLobbyPlayer : MessageBase
{
    public int oldConnId;
    public int newConnId;
    public string playerIp = string.Empty;
}

public class PlayerConnectedMessage : MessageBase
{
    public string playerName = string.Empty;
    public string playerIp = string.Empty;
}

public class LobbyInfoMessage : MessageBase
{
    public int seed;
    public int connId;
    public int gameMode;
    public int startIndex;
    public int friendlyFire;
    public PlayerInfo[] lobbyInfo;
}

public class DoorMessage : MessageBase
{
    public string door = string.Empty;
    public int x;
    public int y;
    public int state;
    public int connId;
}

public class OnPlayerReadyMessage : MessageBase
{
    public int connId;
    public bool isReady;
}

public class LobbyPlayerAddedMessage : MessageBase
{
    public PlayerInfo info;
}

public class LobbyPlayerRemovedMessage : MessageBase
{
    public int connId;
}

public class LightCampfireMessage : MessageBase
{
    public NetworkInstanceId netId;
    public Index index;
    public float health;
    public string name;
}

public class VectorStringIntMessage : MessageBase
{
    public int intValue;
    public Vector2 vectorValue;
    public string stringValue;
    /// <summary>
    /// Sets non-null defaults for fields whose types have no usable zero value for a string.
    /// </summary>
    public VectorStringIntMessage()
    {
        vectorValue = Vector2.zero;
        stringValue = string.Empty;
    }
}

public class ChatMessage : MessageBase
{
    public int senderConnId;
    public string textMessage;
}

public class UintStringMessage : MessageBase
{
    public uint uintValue;
    public string[] stringValue;
}

public class TaskMessage : MessageBase
{
    public int connId;
    /// <summary>
    /// questId, taskId and questItems are parallel arrays; index i in each describes the same
    /// entry, so they must be filled to equal length.
    /// </summary>
    public string[] questId;
    public string[] taskId;
    public string[] questItems;
}

public class IntStringMessageWithConn : MessageBase
{
    public int intValue;
    public string stringValue = string.Empty;
    public int connId;
}

public class CustomEmptyMessage : MessageBase
{ }

public class OpenMapMessage : MessageBase
{
    public int connId;
    /// <summary>
    /// vectors, radius and mapObjects are read by position together; keep their lengths aligned.
    /// </summary>
    public Index[] vectors;
    public int[] radius;
    public uint[] mapObjects;
}

public class FreezeGameMessage : MessageBase
{
    public int connId;
    public string playerNickname;
}
