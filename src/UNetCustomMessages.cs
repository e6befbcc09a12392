/*
 * Defines the payload classes sent through UNet's message system, plus PlayerReference, a plain
 * record carried inside PlayerNamesMessage. Each message writes its fields in Serialize and reads
 * them back in Deserialize in the same order. The stream carries no field names or tags, so a
 * mismatch shifts every later read. Integer fields travel as packed unsigned 32-bit values, with a
 * cast on each side, and floats as four-byte singles. Arrays and the Index and PlayerInfo types go
 * through matching GeneratedNetworkCode write and read helpers.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Unity;

/// <summary>
/// Not a MessageBase itself. Here it reaches the wire as an element of PlayerNamesMessage.names,
/// through the generated array helpers.
/// </summary>
[Serializable]
public class PlayerReference
{
    public int connId;
    public string characterName;

    public override string ToString()
    {
        // Produces text such as "id: 3, name: " followed by the character name. A null name leaves
        // the part after "name: " empty.
        return string.Format("id: {0}, name: {1}", connId, characterName);
    }
}

public class PlayerNamesMessage : MessageBase
{
    public PlayerReference[] names;

    public override void Serialize(NetworkWriter writer)
    {
        // The whole payload is this array. Deserialize fills names from the matching read helper.
        GeneratedNetworkCode._WriteArrayPlayerReference_None(writer, names);
    }

    public override void Deserialize(NetworkReader reader)
    {
        names = GeneratedNetworkCode._ReadArrayPlayerReference_None(reader);
    }
}

public class BoolMessage : MessageBase
{
    public bool value;

    public override void Serialize(NetworkWriter writer)
    {
        // A single bool is the entire body, read back with ReadBoolean.
        writer.Write(value);
    }

    public override void Deserialize(NetworkReader reader)
    {
        value = reader.ReadBoolean();
    }
}

public class UintMessage : MessageBase
{
    public uint value;

    public override void Serialize(NetworkWriter writer)
    {
        // Sent in packed form, so small values take fewer bytes than a fixed four-byte write.
        writer.WritePackedUInt32(value);
    }

    public override void Deserialize(NetworkReader reader)
    {
        value = reader.ReadPackedUInt32();
    }
}

public class WorldMessage : MessageBase
{
    public int chunksCount;
    public int chunkNum;
    /// <summary>
    /// Defaults to (1, 1), so a message whose bounds are never set still sends that value.
    /// Deserialize overwrites it with whatever the sender wrote.
    /// </summary>
    public Vector2 bounds = Vector2.one; 

    public override void Serialize(NetworkWriter writer)
    {
        // Signed ints are cast to uint for packing, and the cast back in Deserialize restores the
        // same bits. A negative count would come back unchanged but use the largest packed size.
        writer.WritePackedUInt32((uint)chunksCount);
        writer.WritePackedUInt32((uint)chunkNum);
        writer.Write(bounds);
    }

    public override void Deserialize(NetworkReader reader)
    {
        chunksCount = (int)reader.ReadPackedUInt32();
        chunkNum = (int)reader.ReadPackedUInt32();
        bounds = reader.ReadVector2();
    }
}

public class TestSeedMessage : MessageBase
{
    public int seed;
    public float time;

    public override void Serialize(NetworkWriter writer)
    {
        // seed may be negative, and the cast pair keeps it: -5 goes out as 4294967291 and reads
        // back as -5.
        writer.WritePackedUInt32((uint)seed);
        writer.Write(time);
    }

    public override void Deserialize(NetworkReader reader)
    {
        seed = (int)reader.ReadPackedUInt32();
        time = reader.ReadSingle();
    }
}

public class WeatherMessage : MessageBase
{
    public int weatherType;
    public int inGameHour;
    public float duration;

    public override void Serialize(NetworkWriter writer)
    {
        // Two packed ints and then a float; Deserialize must read them in the same order.
        writer.WritePackedUInt32((uint)weatherType);
        writer.WritePackedUInt32((uint)inGameHour);
        writer.Write(duration);
    }

    public override void Deserialize(NetworkReader reader)
    {
        weatherType = (int)reader.ReadPackedUInt32();
        inGameHour = (int)reader.ReadPackedUInt32();
        duration = reader.ReadSingle();
    }
}

public class StringMessage : MessageBase
{
    /// <summary>
    /// Starts empty rather than null, so a message sent without setting value carries an empty
    /// string.
    /// </summary>
    public string value = string.Empty;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(value);
    }

    public override void Deserialize(NetworkReader reader)
    {
        value = reader.ReadString();
    }
}

public class RequestPlayerList : MessageBase
{
    /// <summary>
    /// Defaults to -1. On the wire that becomes 4294967295, and the cast in Deserialize turns it
    /// back into -1.
    /// </summary>
    public int connectionId = -1;
    public string playerName = string.Empty;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)connectionId);
        writer.Write(playerName);
    }

    public override void Deserialize(NetworkReader reader)
    {
        connectionId = (int)reader.ReadPackedUInt32();
        playerName = reader.ReadString();
    }
}

public class WorldChunks : MessageBase
{
    public int chunkIndex;
    public int allCount;
    public byte[] data;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)chunkIndex);
        writer.WritePackedUInt32((uint)allCount);
        // Writes data with its length in front, the form ReadBytesAndSize expects, so these two
        // calls must stay paired. chunkIndex and allCount come first, so a receiver has both
        // before it reads the bytes.
        writer.WriteBytesFull(data);
    }

    public override void Deserialize(NetworkReader reader)
    {
        chunkIndex = (int)reader.ReadPackedUInt32();
        allCount = (int)reader.ReadPackedUInt32();
        data = reader.ReadBytesAndSize();
    }
}

public class ChangeStatMessage : MessageBase
{
    public int connId;
    public uint netId;
    public Index tilePos;
    /// <summary>
    /// objectName is a uint, packed like netId, not text.
    /// </summary>
    public uint objectName;
    public string statName = string.Empty;
    public float additionalValue;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)connId);
        writer.WritePackedUInt32(netId);
        // Index goes through the generated helper. Deserialize reads it back third, after connId
        // and netId.
        GeneratedNetworkCode._WriteIndex_None(writer, tilePos);
        writer.WritePackedUInt32(objectName);
        writer.Write(statName);
        writer.Write(additionalValue);
    }

    public override void Deserialize(NetworkReader reader)
    {
        connId = (int)reader.ReadPackedUInt32();
        netId = reader.ReadPackedUInt32();
        tilePos = GeneratedNetworkCode._ReadIndex_None(reader);
        objectName = reader.ReadPackedUInt32();
        statName = reader.ReadString();
        additionalValue = reader.ReadSingle();
    }
}

public class ReplaceLobbyPlayer : MessageBase
{
    /// <summary>
    /// The old id goes before the new one. Swapping the order in only one of the two methods would
    /// exchange the ids on receipt.
    /// </summary>
    public int oldConnId;
    public int newConnId;
    public string playerIp = string.Empty;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)oldConnId);
        writer.WritePackedUInt32((uint)newConnId);
        writer.Write(playerIp);
    }

    public override void Deserialize(NetworkReader reader)
    {
        oldConnId = (int)reader.ReadPackedUInt32();
        newConnId = (int)reader.ReadPackedUInt32();
        playerIp = reader.ReadString();
    }
}

public class PlayerConnectedMessage : MessageBase
{
    public string playerName = string.Empty;
    public string playerIp = string.Empty;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(playerName);
        writer.Write(playerIp);
    }

    public override void Deserialize(NetworkReader reader)
    {
        playerName = reader.ReadString();
        playerIp = reader.ReadString();
    }
}

public class LobbyInfoMessage : MessageBase
{
    public int seed;
    public int connId;
    public int gameMode;
    public int startIndex;
    public int friendlyFire;
    public PlayerInfo[] lobbyInfo;

    public override void Serialize(NetworkWriter writer)
    {
        // Five packed ints come before the PlayerInfo array, and the reader takes all five in the
        // same order first.
        writer.WritePackedUInt32((uint)seed);
        writer.WritePackedUInt32((uint)connId);
        writer.WritePackedUInt32((uint)gameMode);
        writer.WritePackedUInt32((uint)startIndex);
        writer.WritePackedUInt32((uint)friendlyFire);
        GeneratedNetworkCode._WriteArrayPlayerInfo_None(writer, lobbyInfo);
    }

    public override void Deserialize(NetworkReader reader)
    {
        seed = (int)reader.ReadPackedUInt32();
        connId = (int)reader.ReadPackedUInt32();
        gameMode = (int)reader.ReadPackedUInt32();
        startIndex = (int)reader.ReadPackedUInt32();
        friendlyFire = (int)reader.ReadPackedUInt32();
        lobbyInfo = GeneratedNetworkCode._ReadArrayPlayerInfo_None(reader);
    }
}

public class DoorMessage : MessageBase
{
    public string door = string.Empty;
    public int x;
    public int y;
    public int state;
    public int connId;

    public override void Serialize(NetworkWriter writer)
    {
        // Unlike most messages here, the string comes first, and Deserialize reads it first as
        // well.
        writer.Write(door);
        writer.WritePackedUInt32((uint)x);
        writer.WritePackedUInt32((uint)y);
        writer.WritePackedUInt32((uint)state);
        writer.WritePackedUInt32((uint)connId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        door = reader.ReadString();
        x = (int)reader.ReadPackedUInt32();
        y = (int)reader.ReadPackedUInt32();
        state = (int)reader.ReadPackedUInt32();
        connId = (int)reader.ReadPackedUInt32();
    }
}

public class OnPlayerReadyMessage : MessageBase
{
    public int connId;
    public bool isReady;

    public override void Serialize(NetworkWriter writer)
    {
        // A packed id followed by a one-byte flag.
        writer.WritePackedUInt32((uint)connId);
        writer.Write(isReady);
    }

    public override void Deserialize(NetworkReader reader)
    {
        connId = (int)reader.ReadPackedUInt32();
        isReady = reader.ReadBoolean();
    }
}

public class LobbyPlayerAddedMessage : MessageBase
{
    public PlayerInfo info;

    public override void Serialize(NetworkWriter writer)
    {
        // The body is a single PlayerInfo written by the generated helper.
        GeneratedNetworkCode._WritePlayerInfo_None(writer, info);
    }

    public override void Deserialize(NetworkReader reader)
    {
        info = GeneratedNetworkCode._ReadPlayerInfo_None(reader);
    }
}

public class LobbyPlayerRemovedMessage : MessageBase
{
    public int connId;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)connId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        connId = (int)reader.ReadPackedUInt32();
    }
}

public class LightCampfireMessage : MessageBase
{
    public NetworkInstanceId netId;
    public Index index;
    public float health;
    public string name;

    public override void Serialize(NetworkWriter writer)
    {
        // NetworkInstanceId is written with its own writer overload and read back with
        // ReadNetworkId, not as a packed int.
        writer.Write(netId);
        GeneratedNetworkCode._WriteIndex_None(writer, index);
        writer.Write(health);
        writer.Write(name);
    }

    public override void Deserialize(NetworkReader reader)
    {
        netId = reader.ReadNetworkId();
        index = GeneratedNetworkCode._ReadIndex_None(reader);
        health = reader.ReadSingle();
        name = reader.ReadString();
    }
}

public class VectorStringIntMessage : MessageBase
{
    public int intValue;
    public Vector2 vectorValue;
    public string stringValue;
    /// <summary>
    /// Sets non-null defaults, so an untouched message sends a zero vector and an empty string;
    /// intValue stays 0.
    /// </summary>
    public VectorStringIntMessage()
    {
        vectorValue = Vector2.zero;
        stringValue = string.Empty;
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)intValue);
        writer.Write(vectorValue);
        writer.Write(stringValue);
    }

    public override void Deserialize(NetworkReader reader)
    {
        intValue = (int)reader.ReadPackedUInt32();
        vectorValue = reader.ReadVector2();
        stringValue = reader.ReadString();
    }
}

public class ChatMessage : MessageBase
{
    public int senderConnId;
    public string textMessage;

    public override void Serialize(NetworkWriter writer)
    {
        // The sender's id comes first, then the text.
        writer.WritePackedUInt32((uint)senderConnId);
        writer.Write(textMessage);
    }

    public override void Deserialize(NetworkReader reader)
    {
        senderConnId = (int)reader.ReadPackedUInt32();
        textMessage = reader.ReadString();
    }
}

public class UintStringMessage : MessageBase
{
    public uint uintValue;
    public string[] stringValue;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32(uintValue);
        // A packed uint followed by a string array from the generated helper.
        GeneratedNetworkCode._WriteArrayString_None(writer, stringValue);
    }

    public override void Deserialize(NetworkReader reader)
    {
        uintValue = reader.ReadPackedUInt32();
        stringValue = GeneratedNetworkCode._ReadArrayString_None(reader);
    }
}

public class TaskMessage : MessageBase
{
    public int connId;
    public string[] questId;
    public string[] taskId;
    public string[] questItems;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)connId);
        // The three arrays are written one after another by separate helper calls. Nothing here
        // ties their lengths together.
        GeneratedNetworkCode._WriteArrayString_None(writer, questId);
        GeneratedNetworkCode._WriteArrayString_None(writer, taskId);
        GeneratedNetworkCode._WriteArrayString_None(writer, questItems);
    }

    public override void Deserialize(NetworkReader reader)
    {
        connId = (int)reader.ReadPackedUInt32();
        questId = GeneratedNetworkCode._ReadArrayString_None(reader);
        taskId = GeneratedNetworkCode._ReadArrayString_None(reader);
        questItems = GeneratedNetworkCode._ReadArrayString_None(reader);
    }
}

public class IntStringMessageWithConn : MessageBase
{
    public int intValue;
    public string stringValue = string.Empty;
    public int connId;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)intValue);
        writer.Write(stringValue);
        // connId is written last, after the string, and must be read last.
        writer.WritePackedUInt32((uint)connId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        intValue = (int)reader.ReadPackedUInt32();
        stringValue = reader.ReadString();
        connId = (int)reader.ReadPackedUInt32();
    }
}

/// <summary>
/// Has no fields and no overrides, so the body is empty and only the message type carries meaning.
/// </summary>
public class CustomEmptyMessage : MessageBase
{ }

public class OpenMapMessage : MessageBase
{
    public int connId;
    public Index[] vectors;
    public int[] radius;
    public uint[] mapObjects;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)connId);
        // vectors, radius and mapObjects go out as three separate arrays. The code does not check
        // that their lengths match.
        GeneratedNetworkCode._WriteArrayIndex_None(writer, vectors);
        GeneratedNetworkCode._WriteArrayInt32_None(writer, radius);
        GeneratedNetworkCode._WriteArrayUInt32_None(writer, mapObjects);
    }

    public override void Deserialize(NetworkReader reader)
    {
        connId = (int)reader.ReadPackedUInt32();
        vectors = GeneratedNetworkCode._ReadArrayIndex_None(reader);
        radius = GeneratedNetworkCode._ReadArrayInt32_None(reader);
        mapObjects = GeneratedNetworkCode._ReadArrayUInt32_None(reader);
    }
}

public class FreezeGameMessage : MessageBase
{
    public int connId;
    public string playerNickname;

    public override void Serialize(NetworkWriter writer)
    {
        // A packed connection id followed by the nickname string.
        writer.WritePackedUInt32((uint)connId);
        writer.Write(playerNickname);
    }

    public override void Deserialize(NetworkReader reader)
    {
        connId = (int)reader.ReadPackedUInt32();
        playerNickname = reader.ReadString();
    }
}
