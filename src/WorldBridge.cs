using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Message-based world transfer of the world scene. A joining client asks for the host's world
/// once its own world is generated; the host sends it in chunks, then the quest and map state
/// (SendWorldChanges). It also applies the world messages the MultiplayerManager relays.
/// </summary>
public class WorldBridge : MonoBehaviour
{
    public static WorldBridge instance;

    /// <summary>
    /// Uids of the items some player is picking up right now (server side).
    /// </summary>
    public HashSet<uint> PickupPretendents = new HashSet<uint>();

    const int chunkSize = 1024;

    Dictionary<int, List<byte[]>> sentChunks = new Dictionary<int, List<byte[]>>();
    byte[][] receivedChunks;
    List<Index> openedCenters = new List<Index>();
    List<int> openedRadius = new List<int>();

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (MultiplayerManager.instance && !NetworkServer.active)
        {
            StartCoroutine(RequestingWorld());
        }
    }

    private IEnumerator RequestingWorld()
    {
        while (World.current == null || World.current.state != WorldState.GeneratedNotLoaded)
        {
            yield return YieldContainer.EndOfFrame;
        }
        MultiplayerManager.instance.LocalConnection.Send((short)CustomMsgType.RequestWorld, new CustomEmptyMessage());
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    #region Server

    public void OnStartServer()
    {
        PickupPretendents.Clear();
        sentChunks.Clear();
    }

    public void SendWorld(int connId)
    {
        StartCoroutine(SendingWorld(connId));
    }

    private IEnumerator SendingWorld(int connId)
    {
        byte[] world;
        Exception error = null;
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            yield return World.current.Serializing(writer, e => error = e, false);
            writer.Flush();
            world = stream.ToArray();
        }
        if (error != null)
        {
            Debug.LogException(error);
            yield break;
        }
        var chunks = new List<byte[]>();
        for (int offset = 0; offset < world.Length; offset += chunkSize)
        {
            chunks.Add(world.Skip(offset).Take(chunkSize).ToArray());
        }
        sentChunks[connId] = chunks;
        SendChunks(connId);
    }

    private void SendChunks(int connId)
    {
        List<byte[]> chunks = sentChunks[connId];
        NetworkServer.SendToClient(connId, (short)CustomMsgType.SendWorldSeed, new WorldMessage { chunksCount = chunks.Count });
        for (int i = 0; i < chunks.Count; i++)
        {
            NetworkServer.SendToClient(connId, (short)CustomMsgType.SendWorldChunk, new WorldChunks { chunkIndex = i, allCount = chunks.Count, data = chunks[i] });
        }
        NetworkServer.SendToClient(connId, (short)CustomMsgType.ServerChunksSent, new CustomEmptyMessage());
    }

    /// <summary>
    /// The client's answer to a transfer: received drops the chunks, otherwise they go again.
    /// </summary>
    public void ResendChunks(int connId, bool received)
    {
        if (received)
        {
            sentChunks.Remove(connId);
        }
        else if (sentChunks.ContainsKey(connId))
        {
            SendChunks(connId);
        }
    }

    /// <summary>
    /// What a joined client needs beyond the world itself: completed tasks, quest counters and the
    /// map opened by radio stations.
    /// </summary>
    public void SendWorldChanges(int connId)
    {
        QuestSystem quests = Singleton<QuestSystem>.GetInstance();
        TaskMessage tasks = quests.GetAllTasks();
        tasks.connId = -1;
        NetworkServer.SendToClient(connId, (short)CustomMsgType.ResponseTaskComplete, tasks);
        var questData = quests.GetSpecialQuestDataForWorldBridge();
        if (questData != null)
        {
            questData.connId = -1;
            NetworkServer.SendToClient(connId, (short)CustomMsgType.ResponseAdditionalQuestData, questData);
        }
        if (openedCenters.Count > 0)
        {
            var map = new OpenMapMessage { connId = -1, vectors = openedCenters.ToArray(), radius = openedRadius.ToArray(), mapObjects = new uint[0] };
            NetworkServer.SendToClient(connId, (short)CustomMsgType.ResponseMapOpened, map);
        }
    }

    #endregion

    #region Client

    public void GetWorldSeed(NetworkMessage msg)
    {
        receivedChunks = new byte[msg.ReadMessage<WorldMessage>().chunksCount][];
    }

    public void GetWorldChunk(NetworkMessage msg)
    {
        WorldChunks chunk = msg.ReadMessage<WorldChunks>();
        if (receivedChunks == null || receivedChunks.Length != chunk.allCount)
        {
            receivedChunks = new byte[chunk.allCount][];
        }
        receivedChunks[chunk.chunkIndex] = chunk.data;
    }

    /// <summary>
    /// All chunks announced: a complete world is loaded and acknowledged, a gap asks for them again.
    /// </summary>
    public void ChunksSent()
    {
        MultiplayerManager manager = MultiplayerManager.instance;
        bool complete = receivedChunks != null && receivedChunks.All(c => c != null);
        manager.LocalConnection.Send((short)CustomMsgType.ClientResendChunks, new OnPlayerReadyMessage { connId = manager.InfoConnId, isReady = complete });
        if (!complete)
        {
            return;
        }
        byte[] world = receivedChunks.SelectMany(c => c).ToArray();
        receivedChunks = null;
        World.current.Deserialize(world, false, false, Save.latestFormatVersion);
        World.current.OnWorldReady(() => manager.LocalConnection.Send((short)CustomMsgType.RequestWorldChanges, new CustomEmptyMessage()));
    }

    /// <summary>
    /// A blizzard the host rolled; the host itself already runs it.
    /// </summary>
    public void ChangeWeather(NetworkMessage msg)
    {
        if (NetworkServer.active)
        {
            return;
        }
        WeatherMessage weather = msg.ReadMessage<WeatherMessage>();
        World.current.OnWorldReady(() => WeatherController.instance.CommandActiveStorm(weather.inGameHour, weather.duration));
    }

    public void OnChangeObjectStat(ChangeStatMessage message)
    {
        if (message.connId == MultiplayerManager.instance.InfoConnId)
        {
            return;
        }
        StatType type;
        ObjectData data = ObjectData.Get(message.objectName);
        if (data == null || !data.model || !Enum.TryParse(message.statName, out type))
        {
            return;
        }
        Stat stat = data.model.Get(type);
        if (stat != null)
        {
            stat.value += message.additionalValue;
        }
    }

    /// <summary>
    /// A door or other terminal on tile (x, y) switched by another player.
    /// </summary>
    public void OnEnvAction(DoorMessage message)
    {
        var data = new PerformData { index = new Index(message.x, message.y), name = message.door, state = (TerminalState)message.state };
        World.current.OnWorldReady(() => Terminal.Perform(data, null));
    }

    /// <summary>
    /// A building (uid in stringValue) raised to level intValue by another player.
    /// </summary>
    public void OnBuildUpdate(VectorStringIntMessage message)
    {
        uint uid;
        if (uint.TryParse(message.stringValue, out uid))
        {
            World.current.OnWorldReady(() => Buildable.Upgrade(uid, message.intValue));
        }
    }

    /// <summary>
    /// Tiles a radio station opened here: kept for players joining later and shown to the others.
    /// </summary>
    public void AddRadiostationOpened(Index index, int radius)
    {
        openedCenters.Add(index);
        openedRadius.Add(radius);
        MultiplayerManager manager = MultiplayerManager.instance;
        var message = new OpenMapMessage { connId = manager.InfoConnId, vectors = new[] { index }, radius = new[] { radius }, mapObjects = new uint[0] };
        manager.LocalConnection.Send((short)CustomMsgType.RequestMapOpened, message);
    }

    #endregion
}
