/*
 * Builds a tile-grid world and keeps it loaded around the players. On Start it seeds a shared
 * random generator and fills a two-dimensional tile array in three phases: custom tiles, then
 * region tiles, then simple filler tiles. Each phase queues its tiles, and a queue pass resets
 * them and adds creatures a few tiles per frame. After generation it loads the tiles near the
 * start centre and may restore saved state from a byte array. It then marks itself ready, runs the
 * callbacks registered through OnWorldReady, and every half second loads and unloads tiles around
 * each player. Saving writes a fixed sequence of subsystem sections that loading reads back in the
 * same order; some later sections are read only when the format version or the remaining stream
 * length allows.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[Serializable]
public class World : MonoBehaviour, IEnumerable<Tile>, IEnumerable
{
    /// <summary>
    /// Shared generator, created from seed when generation starts. Every random choice during
    /// placement draws from it, so the same seed with the same order of draws gives the same
    /// layout.
    /// </summary>
    public static System.Random random;
    /// <summary>
    /// Read when Generating starts, so it must be set before Start runs.
    /// </summary>
    public static int seed;
    /// <summary>
    /// Start tile used in multiplayer, where startTileIndex returns it instead of the save value or
    /// a random pick.
    /// </summary>
    [NonSerialized]
    public static int startIndex;
    /// <summary>
    /// Tiles processed between frame yields in GeneratingQueue. The yield test takes the queue
    /// position modulo this value, so zero would throw a DivideByZeroException.
    /// </summary>
    public int tilesPerFrame = 10;
    /// <summary>
    /// World-space distance from a player within which a tile loads. It also sets the index radius
    /// that ActiveIndecesForPosition scans.
    /// </summary>
    public float loadRange = 60;
    /// <summary>
    /// Margin added to loadRange before an active tile is unloaded.
    /// </summary>
    public float updateRange = 10;
    /// <summary>
    /// Objects per frame passed to the object serializer and deserializer.
    /// </summary>
    public int serializePerFrame = 100;
    /// <summary>
    /// GeneratingSimples builds id lists for zones 0 through this value inclusive, which is nine
    /// lists.
    /// </summary>
    public const int zonesCount = 8;
    /// <summary>
    /// One start marker per start tile. Awake activates the marker for startTileIndex.
    /// </summary>
    public UnityEngine.GameObject[] netPositions;
    private WorldData worldData;
    /// <summary>
    /// Progress added per processed tile: one over the cell count, so a full grid adds up to one.
    /// For example, a 10 by 20 grid adds 0.005 per tile.
    /// </summary>
    private float progressStep;
    /// <summary>
    /// Placed tiles indexed [x, y]. A null cell is empty.
    /// </summary>
    private Tile[,] tiles;
    /// <summary>
    /// Cells still free for custom and region placement. AddToQueue clears them and CanPut reads
    /// them.
    /// </summary>
    private bool[,] avialable;
    /// <summary>
    /// Callbacks waiting for the ready state. SetReady runs them in order and then empties the
    /// list.
    /// </summary>
    private List<Action> onReady = new List<Action>();
    /// <summary>
    /// Tiles placed but not yet reset and populated. GeneratingQueue drains it after each placement
    /// phase.
    /// </summary>
    private List<Tile> queue;
    /// <summary>
    /// Single-player random start pick. It stays -1 until startTileIndex is first read with no
    /// save.
    /// </summary>
    private int randomStartTileIndex = -1;
    /// <summary>
    /// Tile the local player was last seen in, so onOpen fires once per entry rather than on every
    /// pass.
    /// </summary>
    private Tile localPlayerTile;
    public float progress;
    public WorldState state;
    /// <summary>
    /// Indices of loaded tiles. A tile is loaded when its index is added here and unloaded when its
    /// index is removed.
    /// </summary>
    public List<Index> active;
    /// <summary>
    /// Set to false only after the last section has been written.
    /// </summary>
    public bool isSerializing;
    public UnityEngine.Transform networkPositions;
    /// <summary>
    /// Item lists keyed by bag id. They are written to saves and refilled on load.
    /// </summary>
    public Dictionary<uint, List<Item>> shelterBags = new Dictionary<uint, List<Item>>();

    /// <summary>
    /// One wait object reused between passes of LoadingAlways.
    /// </summary>
    private readonly WaitForSeconds waitUpdate = new WaitForSeconds(0.5f);

    /// <summary>
    /// IsPointBehindTheScenes compares this distance squared.
    /// </summary>
    private const float behindTheScenesDistance = 18;

    /// <summary>
    /// Set in Awake to the World that awoke last.
    /// </summary>
    public static World current { get; private set; }

    /// <summary>
    /// Raised with the tile the local player has just entered.
    /// </summary>
    public event Tile.Delegate onOpen;

    /// <summary>
    /// Writes the number of tiles with togglers, then each such tile's entry, scanning x in the
    /// outer loop and y in the inner loop. DeserializeTogglers reads the count first, so the count
    /// must come before the entries.
    /// </summary>
    private void SerializeTogglers(BinaryWriter writer)
    {
        // Collect all tiles which have togglers
        List<Tile> tiles = new List<Tile>();
        for (int x = 0; x < this.Width; x++)
        {
            for (int y = 0; y < this.Height; y++)
            {
                // The loops stay inside the grid, so this indexer read does not throw for bounds.
                Tile tile = this[new Index(x, y)];
                if (tile == null) continue;
                if (!tile.HasTogglers()) continue;
                tiles.Add(tile);
            }
        }

        // Write tiles count
        writer.Write(tiles.Count);

        foreach (Tile tile in tiles)
        {
            // DeserializeTogglers reads two ints as the index before each entry's toggler data.
            tile.SerializeTogglers(writer);
        }
    }

    /// <summary>
    /// Writes the save body: objects first, spread across frames, then each subsystem section in
    /// the order Deserializing reads them back. The saving flag reaches only the day-night section.
    /// An exception in the sections is passed to exceptionHandler rather than ending the coroutine
    /// with an error.
    /// </summary>
    public IEnumerator Serializing(BinaryWriter writer, Action<Exception> exceptionHandler, bool saving = true)
    {
        this.isSerializing = true;
        // Yielding the object serializer lets its per-frame work finish before the rest is written
        // on the same writer.
        yield return (ObjectData.SerializeObjects(writer, this.serializePerFrame, exceptionHandler));
        try
        {
            SignWindow.Serialize(writer);
            ChestWindow.Serialize(writer);
            this.SerializeTogglers(writer);
            Garden.instance.Serialize(writer);
            TransitSystem.instance.Serialize(writer);
            HubDayCounter.Instance.Serialize(writer);
            DayNightControl.Instance.Serialize(writer, saving);
            WeatherController.instance.Serialize(writer);
            Respawner.Instance.Serialize(writer);
            // Written as a bag count, then for each bag its id, item count and items, matching
            // DeserializeShelterBags.
            writer.Write(this.shelterBags.Count);
            foreach (KeyValuePair<uint, List<Item>> data in shelterBags)
            {
                writer.Write(data.Key);
                writer.Write(data.Value.Count);

                foreach (var item in data.Value)
                {
                    item.Serialize(writer);
                }
            }
            // Chat entries follow as a count and then strings; on load they are read only if bytes
            // remain.
            writer.Write(GUICanvasSoul.Instance.LauraChatlog.Count);
            foreach (string data in GUICanvasSoul.Instance.LauraChatlog)
            {
                writer.Write(data);
            }
            // Opened-tile counters come last: three ints, then a count and the tile ids.
            TileOpenedCounter tileOpenedCounter = WildMap.MapController.GetInstance().m_tileOpenedCounter;

            writer.Write(tileOpenedCounter.anomalies);
            writer.Write(tileOpenedCounter.radiostations);
            writer.Write(tileOpenedCounter.warehouses);

            writer.Write(tileOpenedCounter.tilesId.Count);
            foreach (string tileId in tileOpenedCounter.tilesId)
            {
                writer.Write(tileId);
            }

            this.isSerializing = false;
        }
        catch(Exception e)
        {
            exceptionHandler(e);
        }
    }

    /// <summary>
    /// Starts the restore as a coroutine on this component and returns at once. The work finishes
    /// over later frames and ends by calling SetReady.
    /// </summary>
    public void Deserialize(byte[] serialized, bool saving, bool regenWorld, Save.FormatVersion formatVersion)
    {
        base.StartCoroutine(this.Deserializing(serialized, saving, regenWorld, formatVersion));
    }

    /// <summary>
    /// Reads a tile count, then for each entry an x and y index followed by that tile's togglers. A
    /// failed tile lookup only logs a warning; Tile.DeserializeTogglers is still called for the
    /// entry, with a null tile.
    /// </summary>
    private void DeserializeTogglers(BinaryReader reader)
    {
        Debug.Log("Deserializing togglers");

        // Read count of tiles
        int tiles = reader.ReadInt32();
        Debug.Log("Tiles: " + tiles);
        for (int i = 0; i < tiles; i++)
        {
            // Read tile index
            Index index = new Index(reader.ReadInt32(), reader.ReadInt32());
            Tile tile = null;
            try
            {
                tile = this[index];
            }
            catch
            {
                Debug.LogWarning("Couldn't find tile to restore togglers at index " + index);
            }

            Tile.DeserializeTogglers(reader, tile, index);
        }

        Debug.Log("Togglers deserialized");
    }

    private void DeserializeShelterBags(BinaryReader reader)
    {
        // A stream that ends before this section skips it and leaves shelterBags unchanged.
        if (reader.BaseStream.Position >= reader.BaseStream.Length)
        {
            Debug.Log("Stream ended, skipping shelter bags");
            return;
        }

        Debug.Log("Deserializing shelter bags");
        var numBags = reader.ReadInt32();
        Debug.Log("Amount: " + numBags);
        for (int i = 0; i < numBags; i++)
        {
            var bagId = reader.ReadUInt32();
            var items = new List<Item>();

            // Items are read before the duplicate check, so a skipped bag still consumes its bytes
            // and the next bag starts at the right position.
            var numItems = reader.ReadInt32();

            Debug.Log("Bag uid: " + bagId + " items: " + numItems);
            for (int j = 0; j < numItems; j++)
            {
                items.Add(new Item(reader));
            }

            // On a duplicate id, the list already in the dictionary is kept and the newly read
            // items are dropped.
            if (this.shelterBags.ContainsKey(bagId))
            {
                Debug.LogError("Shelter bag id " + bagId + " already exists! Skipping");
                continue;
            }

            this.shelterBags.Add(bagId, items);
        }
        Debug.Log("Shelter bags deserialized");
    }

    /// <summary>
    /// Reads sections in the order Serializing writes them. The weather and respawner sections are
    /// read only for format versions at or after the named ones. The shelter bag, chat and
    /// opened-tile sections are read only while bytes remain, so a shorter stream loads with those
    /// parts left as they are. At the end it flags the save as loaded and calls SetReady, which
    /// runs the waiting OnWorldReady callbacks.
    /// </summary>
    private IEnumerator Deserializing(byte[] serialized, bool saving, bool regenWorld, Save.FormatVersion formatVersion)
    {
        MemoryStream stream = new MemoryStream(serialized);
        BinaryReader reader = new BinaryReader(stream);
        Debug.Log("Deserializing world");
        // Yielding the object restore lets it complete across frames before the next section is
        // read from the same position.
        yield return ObjectData.DeserializeObjects(reader, serializePerFrame, regenWorld, formatVersion);
        SignWindow.Deserialize(reader);
        ChestWindow.Deserialize(reader);
        DeserializeTogglers(reader);
        Garden.instance.Deserialize(reader);
        TransitSystem.instance.Deserialize(reader, formatVersion);
        HubDayCounter.Instance.Deserialize(reader);
        DayNightControl.Instance.Deserialize(reader, saving);

        // These comparisons rely on FormatVersion values being ordered so that later formats
        // compare greater.
        if (formatVersion >= Save.FormatVersion.V_1_1_1)
        {
            WeatherController.instance.Deserialize(reader);
        }
        if(formatVersion >= Save.FormatVersion.Version_1_0_2_hotfix)
        {
            Respawner.Instance.Deserialize(reader);
        }
        
        this.DeserializeShelterBags(reader);

        if(reader.BaseStream.Position < reader.BaseStream.Length)
        {
            // Before each string is read the stream end is checked, so a truncated chat section
            // keeps the entries read so far.
            int chatLogCounter = reader.ReadInt32();
            for (int i = 0; i < chatLogCounter; i++)
            {
                if (reader.BaseStream.Position >= reader.BaseStream.Length)
                {
                    break;
                }
                // Entries are appended to the existing log, not written over it.
                GUICanvasSoul.Instance.LauraChatlog.Add(reader.ReadString());
            }
        }

        if (reader.BaseStream.Position < reader.BaseStream.Length)
        {
            TileOpenedCounter tileOpenedCounter = WildMap.MapController.GetInstance().m_tileOpenedCounter;

            tileOpenedCounter.anomalies = reader.ReadInt32();
            tileOpenedCounter.radiostations = reader.ReadInt32();
            tileOpenedCounter.warehouses = reader.ReadInt32();

            int tilesCount = reader.ReadInt32();
            for (int i = 0; i < tilesCount; i++)
            {
                // Ids are appended to the counter's list, while the three counts above are
                // overwritten.
                tileOpenedCounter.tilesId.Add(reader.ReadString());
            }
        }
        
        if(Save.current != null)
            Save.current.worldLoaded = true;
        this.SetReady();
        Debug.Log("World deserialized");
    }

    /// <summary>
    /// Read from the WorldData singleton on every access. The tiles array is sized from it when
    /// generation starts.
    /// </summary>
    public int Width
    {
        get
        {
            return WorldData.instance.width;
        }
    }

    public int Height
    {
        get
        {
            return WorldData.instance.height;
        }
    }

    /// <summary>
    /// True when x lies in [0, Width) and y in [0, Height). This is the same test as Contains.
    /// </summary>
    public bool IsValid(Index index)
    {
        return 0 <= index.x && index.x < Width &&
            0 <= index.y && index.y < Height;            
    }

    /// <summary>
    /// Reading outside the grid, or before tiles exists, throws an Exception that wraps the
    /// original. Writing there only logs an error and drops the value.
    /// </summary>
    public Tile this[Index i]
    {
        get
        {
            try
            {
                return tiles[i.x, i.y];
            }
            catch (Exception e)
            {
                throw new Exception("Invalid tile index: " + i, e);
            }
        }
        set
        {
            try
            {
                tiles[i.x, i.y] = value;
            }
            catch
            {
                Debug.LogError("Invalid tile index: " + i);
            }
        }
    }

    /// <summary>
    /// Turns the indexer's exception into false. It also returns false for an empty in-range cell,
    /// in which case tile is null.
    /// </summary>
    public bool TryGetTile(Index index, out Tile tile)
    {
        try
        {
            tile = this[index];
        }
        catch
        {
            tile = null;
            return false;
        }
        return tile != null;
    }

    /// <summary>
    /// Checks indices in the order Index.Spiral yields them from the given index and returns the
    /// first occupied one. At most 100 indices are checked; null is returned if none is occupied.
    /// </summary>
    public Tile GetClosestTile(Index index)
    {
        int failsafe = 100;
        foreach (Index otherIndex in index.Spiral())
        {
            Tile tile;
            if (TryGetTile(otherIndex, out tile))
            {
                return tile;
            }
            if (--failsafe == 0)
            {
                break;
            }
        }
        return null;
    }

    /// <summary>
    /// Needs both the ready state and a local player. A callback registered while the player is
    /// missing is queued and runs only on a later SetReady.
    /// </summary>
    bool IsReady
    {
        get { return state == WorldState.ReadyAndLoaded && Player.local != null; }
    }

    public int startTileIndex
    {
        get
        {
            // Single player takes the saved start tile, with -1 meaning the first one, or else
            // picks a random one once for this world; multiplayer uses the shared static startIndex.
            if (!MultiplayerManager.instance)
            {
                if (Save.current != null)
                {
                    return Save.current.startTileIndex != -1 ? Save.current.startTileIndex : 0;
                }
                if (randomStartTileIndex == -1)
                {
                    // The int overload of Range excludes its upper bound, so the pick is a valid
                    // index into startTiles. It is stored so later reads agree with it.
                    randomStartTileIndex = UnityEngine.Random.Range(0, worldData.startTiles.Length);
                }
                return randomStartTileIndex;
            }
            return startIndex;
        }
    }

    /// <summary>
    /// Set when a tile with the "HomeTutorial" template is placed; otherwise it keeps the zero
    /// vector.
    /// </summary>
    public Vector3 HomeTutorialTilePosition { get; private set; }

    /// <summary>
    /// Runs before Start, so current and the start marker are in place before generation begins.
    /// progressStep uses the grid size from WorldData, which must already be loaded.
    /// </summary>
    private void Awake()
    {
        // Falls back to the normal mode when no mode was chosen before the world loads.
        if (!Profile.modePicked)
        {
            Effect.Load(false, GameMode.Norm);
            Profile.SetGameMode(GameMode.Norm);
        }

        this.worldData = WorldData.instance;
        this.progressStep = 1f / (float)(Width * Height);
        World.current = this;
        // startTileIndex must be a valid index into netPositions. In single player with no save,
        // this read makes the random pick that GetPlayerStartPosition later reuses.
        netPositions[startTileIndex].SetActive(true);

        networkPositions = netPositions[startTileIndex].transform;
        networkPositions.position = GetPlayerStartPosition();
    }

    private void Start()
    {
        StartCoroutine(this.Generating());
    }

    /// <summary>
    /// Runs the action at once when ready; otherwise queues it for SetReady.
    /// </summary>
    public void OnWorldReady(Action action)
    {
        if (this.IsReady)
        {
            action();
        }
        else        
        {
            this.onReady.Add(action);
        }
    }

    /// <summary>
    /// Chains the candidate indices of each player, so an index near several players, or an
    /// always-active tile, can appear more than once. LoadingTilesRequiredNow checks active before
    /// loading.
    /// </summary>
    public IEnumerable<Index> AllPlayerActives()
    {
        foreach (var player in AllPlayers())
        {
            if (player == null) continue;
            foreach (var index in ActiveIndecesForPosition(player.position))
            {
                yield return index;
            }
        }
    }

    public bool Contains(Index index)
    {
        return index.x >= 0 &&
            index.x < this.Width &&
            index.y >= 0 &&
            index.y < this.Height;
    }

    /// <summary>
    /// Linear scan with x outer and y inner that returns the first match, or null if there is none.
    /// It costs Width times Height lookups.
    /// </summary>
    public Index? FindTileById(string id)
    {
        for (int x = 0; x < this.Width; x++)
        {
            for (int y = 0; y < this.Height; y++)
            {
                Index index = new Index(x, y);
                Tile tile = this[index];
                if (tile != null && tile.id == id)
                {
                    return index;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Once the day counter is counting and the named quest task is complete, the player starts at
    /// a fixed offset from the hub tile's position. Otherwise the player starts at the chosen
    /// start's player offset, rotated by that start's direction and added to the first world
    /// centre's position.
    /// </summary>
    public Vector3 GetPlayerStartPosition()
    {
        if (HubDayCounter.Instance != null && HubDayCounter.Instance.MustCount &&
            Singleton<QuestSystem>.GetInstance().IsTaskCompleted("S12HomeSweetHome", "S12Electricity"))
        {
            TileData hubTile = worldData.GetCenterTileData("Hub-1");
            Index hubCenter = worldData.firstWorldCenter + hubTile.offset;
            return Tile.GetPosition(hubCenter) + worldData.hubStartPlayerPosition;
        }
        else
        {
            Direction direction = worldData.startTilesDirections[this.startTileIndex];
            Quaternion rotation = direction.ToWorldRotation();
            return Tile.GetPosition(worldData.firstWorldCenter) + rotation * worldData.startPlayerPositions[this.startTileIndex];
        }        
    }

    /// <summary>
    /// Gathers creature positions from every loaded tile and returns the one nearest target that is
    /// at least behindTheScenesDistance from every player. When no position qualifies,
    /// FirstOrDefault returns Vector3.zero. Sorting before filtering gives the same result as
    /// filtering first.
    /// </summary>
    public Vector3 ClosestBehindTheScenesSpawn(Vector3 target)
    {
        return    
            this.active
                .Select((i) => this[i])
                .Where((t) => t != null)
                .SelectMany((t) => t.GetCreaturePositions())
                .OrderBy((pos) => (pos - target).sqrMagnitude)
                .Where((pos) => IsPointBehindTheScenes(pos))
                .FirstOrDefault();
    }

    /// <summary>
    /// Union removes duplicates, so the local player appears once even if a transport also holds
    /// it. Entries may be null, and the callers here skip them.
    /// </summary>
    public static IEnumerable<Player> AllPlayers()
    {
        IEnumerable<Player> result = new List<Player>() { Player.local };// always has local

        if (MultiplayerManager.instance != null && MultiplayerManager.instance.allTransports != null)
        {
            result = result.Union(
                MultiplayerManager.instance.allTransports.Values.Select((t) => t.Player)
            );
        }

        return result;
    }

    /// <summary>
    /// Throws through the indexer if the player stands outside the grid.
    /// </summary>
    public Tile GetPlayerTile(Player player)
    {
        var playerIndex = Tile.GetIndex(player.position);
        return this[playerIndex];
    }

    /// <summary>
    /// True only when every non-null player is at least behindTheScenesDistance away from the
    /// point. With no players it returns true.
    /// </summary>
    public static bool IsPointBehindTheScenes(Vector3 spawnPoint) 
    {
        foreach (var player in AllPlayers().Where(p=>p != null))
        {
            // Compares squared distances against behindTheScenesDistance.
            if ((player.position - spawnPoint).sqrMagnitude < Math.Pow(behindTheScenesDistance, 2))
            {
                return false;
            }
        }
        return true;
    }

    private IEnumerator Generating()
    {
        float start = Time.realtimeSinceStartup;
        this.state = WorldState.Generating;
        // Reseeding here makes the layout depend only on seed and the order of the draws that
        // follow.
        World.random = new System.Random(seed);

        // clear last
        ObjectData.ClearAll();
        // Static registries left from a previous world are emptied before the new grid is built.
        SignWindow.ClearAll();
        ChestWindow.ClearAll();
        GC.Collect();
        GC.WaitForPendingFinalizers();

        // Every cell starts empty and available.
        this.tiles = new Tile[Width, Height];
        this.avialable = new bool[Width, Height];
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                this.avialable[x, y] = true;
            }
        }
        this.queue = new List<Tile>();
        // The order matters: custom tiles claim their places first, regions take free cells
        // outside earlier exclusion areas, and simple tiles fill every cell still empty.
        yield return this.GeneratingCustom();
        yield return this.GeneratingRegions();
        yield return this.GeneratingSimples();

        GC.Collect();
        GC.WaitForPendingFinalizers();

        Debug.Log("World is generated: " + (Time.realtimeSinceStartup - start));
        this.LogMarks();
        // The first world centre is activated and fully loaded before the tiles around the
        // players, which are then loaded with waiting.
        active.Add(worldData.firstWorldCenter);
        yield return this[worldData.firstWorldCenter].Loading();
        yield return this.LoadingTilesRequiredNow(true);
        this.state = WorldState.GeneratedNotLoaded;

        // A multiplayer client neither reads the save nor calls SetReady here.
        var isMultiplayerClient = MultiplayerManager.instance && !MultiplayerManager.instance.isHost;
        bool loadExistingGame = (Save.current != null && !isMultiplayerClient);

        // The save is restored only after the grid exists, so sections that look tiles up by index
        // can find them.
        if (loadExistingGame && Save.current.SupportedSaveVersion)
        {
            yield return this.Deserializing(
                Save.current.world, 
                true, 
                Save.current.RegenWorldOnLoad,
                Save.current.deserializedFormatVersion
            );
        }

        if (!loadExistingGame && !isMultiplayerClient)
        { // only the host can call the next line, others should wait the state response from host
            SetReady();
        }

        if (loadExistingGame)
        {
            MainAnalytic.LoadGame(MultiplayerManager.instance, Profile.currentMode);
        }
        else
        {
            MainAnalytic.NewGame(MultiplayerManager.instance, Profile.currentMode);
        }

        // Keeps running for as long as the component stays enabled.
        yield return this.LoadingAlways();
    }

    /// <summary>
    /// Sets the state before the callbacks run, so IsReady can be true while they execute. The list
    /// is emptied afterwards.
    /// </summary>
    private void SetReady()
    {
        this.state = WorldState.ReadyAndLoaded;

        foreach (var onReady in this.onReady)
        {
            onReady();
        }

        this.onReady.Clear();
    }

    /// <summary>
    /// Logs a character map of the grid with the top row first. An empty cell is a space, a simple
    /// tile takes a character by its zone, and any other tile takes a character by its numeric tile
    /// type.
    /// </summary>
    private void LogMarks()
    {
        string result = "\n";
        string types = "CMPSSRAAWSS.";
        string zonesTypes = ".,-+=*%#0";
        for (int y = this.Height - 1; y >= 0; y--)
        {
            for (int x = 0; x < this.Width; x++)
            {
                if (this.tiles[x, y] == null)
                {
                    result += " ";
                }
                else if (this.tiles[x, y].template.type == TileType.Simple)
                {
                    result += zonesTypes[worldData.GetZone(new Index(x, y))];
                }
                else
                {
                    result += types[(int)this.tiles[x, y].template.type];
                }
            }
            result += '\n';
        }
        Debug.Log(result);
    }

    private Vector3 LocalPlayerTilePosition()
    {
        Vector3 position = 
            Player.local != null ? 
                Player.local.position : 
                Tile.GetPosition(worldData.firstWorldCenter);
        position.y = 0;
        return position;
    }

    /// <summary>
    /// Runs a non-waiting load pass every half second. Disabling the component ends the loop after
    /// the current wait.
    /// </summary>
    private IEnumerator LoadingAlways()
    {
        while (base.enabled)
        {
            yield return this.LoadingTilesRequiredNow(false);
            yield return this.waitUpdate;
        }
    }

    private IEnumerator LoadingTilesRequiredNow(bool waitForTileLoadingFinish)
    {
        // Load-range tiles are always waited for, even on later passes, while the ring around each
        // player's own tile is waited for only when waitForTileLoadingFinish is set and otherwise
        // loads alongside. The tile the local player stands in is opened once on entering it.
        foreach (Index index in this.AllPlayerActives())
        {
            // Candidates are in range and near a player. Each newly active tile is loaded to
            // completion before the next one starts.
            Tile t = this[index];
            if (!this.active.Contains(index) && t != null)
            {
                this.active.Add(index);
                yield return t.Loading();
            }
        }

        foreach (var player in AllPlayers())
        {
            if (player == null) continue;
            var playerTile = this.GetPlayerTile(player);
            if (playerTile == null) continue;
            if (player == Player.local && playerTile != this.localPlayerTile)
            {
                this.localPlayerTile = playerTile;
                if (this.onOpen != null)
                {
                    this.onOpen(playerTile);
                }
            }
            foreach (Index index in playerTile.index.Spiral(1))
            {
                Tile t;
                this.TryGetTile(index, out t);
                if (t != null)
                {
                    if (!this.active.Contains(index) && t != null)
                    {
                        this.active.Add(index);
                        if (waitForTileLoadingFinish)
                        {
                            yield return t.Loading();
                        }
                        else
                        {
                            // Started without waiting, so the pass continues while these tiles
                            // load.
                            StartCoroutine(t.Loading());
                        }
                    }                   
                }
            }
        }

        // Once the local player is placed, a tile unloads when no player is within loadRange plus
        // updateRange of it nor in the ring around it; the margin keeps a tile at the edge of the
        // range from loading and unloading again as a player walks along it.
        foreach (Index index in Player.local != null ? this.active.ToArray() : new Index[0])
        {
            // The loop iterates over a copy because entries are removed inside it. For example,
            // with loadRange 60 and updateRange 10, a tile loads under 60 units but unloads only
            // beyond 70.
            Tile t = this[index];
            bool keep = t.template.alwaysActive || AllPlayers().Any((p) => p != null &&
                (Vector3.Distance(p.position, t.position) < this.loadRange + this.updateRange ||
                Tile.GetIndex(p.position).Distance(index) <= 1));
            if (!keep)
            {
                this.active.Remove(index);
                StartCoroutine(t.Unloading());
            }
        }
        yield break;
    }

    /// <summary>
    /// Yields every always-active tile, then scans a square of indices around the position's tile
    /// and yields the occupied ones whose distance is under loadRange. The radius r is loadRange
    /// divided by Tile.size, rounded up, and the upper bounds are exclusive. For example, loadRange
    /// 60 with a tile size of 20 gives r 3, so from x 10 the scan covers x 7 to 12.
    /// </summary>
    private IEnumerable<Index> ActiveIndecesForPosition(Vector3 position)
    {
        foreach (Tile t in this)
        {
            if (t.template.alwaysActive)
            {
                yield return t.index;
            }
        }

        {
            Index index = Tile.GetIndex(position);
            int r = Mathf.CeilToInt(this.loadRange / Tile.size);
            int i = Mathf.Max(0, index.x - r);
            while (i < Mathf.Min(this.Width, index.x + r))
            {
                for (int j = Mathf.Max(0, index.y - r); j < Mathf.Min(this.Height, index.y + r); j++)
                {
                    Index tileIndex = new Index(i, j);
                    if (this.Contains(tileIndex))
                    {
                        Tile tile = this[tileIndex];
                        if (tile != null)
                        {
                            bool inLoadRange = Vector3.Distance(position, this[tileIndex].position) < this.loadRange;
                            bool shouldBeActive = inLoadRange || tile.template.alwaysActive;
                            if (shouldBeActive)
                            {
                                yield return (tileIndex);
                            }
                        }
                    }
                }
                i++;
            }
        }
        yield break;
    }

    /// <summary>
    /// Custom templates take precedence: a simple template is added only under an id not already
    /// taken, so custom placement data may name either kind. A failed placement, such as an unknown
    /// id, is logged and generation continues.
    /// </summary>
    private IEnumerator GeneratingCustom()
    {
        Debug.Log("World is generating custom tiles");
        Dictionary<string, TileTemplate> templates = TileTemplate.GetAll(TileType.Custom);
        foreach (KeyValuePair<string, TileTemplate> item in TileTemplate.GetAll(TileType.Simple))
        {
            if (!templates.ContainsKey(item.Key))
            {
                templates[item.Key] = item.Value;
            }
        }
        foreach (TileGenerationData data in worldData.GenerateCustomTiles(startTileIndex, World.random))
        {
            try
            {
                this.AddToQueue(templates[data.tileId], data.index, data.dir);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Debug.LogError(data.tileId + " " + data.index);
            }
        }
        yield return this.GeneratingQueue();
        yield break;
    }

    /// <summary>
    /// For each placeable type, splits the world side into a regionCount by regionCount grid of
    /// cells. Each cell's corner is moved inward by a random amount unless the type is
    /// Radiostation, and second-world types are shifted by the second world offset. Each copy of
    /// each template then claims a cell through TryGetRandomIndex.
    /// </summary>
    private IEnumerator GeneratingRegions()
    {
        Debug.Log("World is generating regions");
        foreach (TileType type in TileTypeExtensions.GetAllTiles(worldData.secondWorldEnabled))
        {
            if (type == TileType.None || type == TileType.Simple)
            {
                continue;
            }

            Dictionary<string, TileTemplate> templates = TileTemplate.GetAll(type);
            int count = 0;
            foreach (TileTemplate template in templates.Values)
            {
                count += template.count;
            }
            if (count == 0)
            {
                continue;
            }

            // The integer square root squared never exceeds count, so regionCount always ends one
            // above it and the cells outnumber the copies. For example, count 9 gives 3 and then
            // 4, for 16 cells.
            int regionCount = Mathf.FloorToInt(Mathf.Sqrt((float)count));
            if (regionCount * regionCount <= count)
            {
                regionCount++;
            }

            int worldSize = !type.SecondWorldTile() ? worldData.firstWorldSize : worldData.secondWorldSize;
            // For example, a world size of 100 with regionCount 4 gives step 25, with cells
            // starting at 0, 25, 50 and 75.
            int step = worldSize / regionCount;

            List<Index> indices = new List<Index>();
            for (int i = 0; i < regionCount; i++)
            {
                for (int j = 0; j < regionCount; j++)
                {
                    Index index = new Index(i * step, j * step);
                    if (type != TileType.Radiostation)
                    {
                        // Next excludes its upper bound, so the shift lies in [regionRange, step -
                        // regionRange). Next throws if regionRange exceeds step - regionRange.
                        index.x += World.random.Next(worldData.regionRange, step - worldData.regionRange);
                        index.y += World.random.Next(worldData.regionRange, step - worldData.regionRange);
                    }
                    if (type.SecondWorldTile())
                    {
                        index.x += worldData.secondWorldOffset.x;
                        index.y += worldData.secondWorldOffset.y;
                    }

                    indices.Add(index);
                }
            }

            foreach (KeyValuePair<string, TileTemplate> pair in templates)
            {
                TileTemplate template = pair.Value;
                for (int i = 0; i < template.count; i++)
                {
                    // The direction is drawn from 0 to 3 for each copy before the cell is chosen,
                    // which keeps the order of draws fixed.
                    Direction direction = (Direction)World.random.Next(4);
                    Index index;
                    if (this.TryGetRandomIndex(template, indices, direction, step, out index))
                    {
                        this.AddToQueue(template, index, direction);
                    }
                    else if (template.type != TileType.SimpleRegion)
                    {
                        // A SimpleRegion template that finds no place is skipped without an error.
                        Debug.LogError("World tile is not putted: " + template.id);
                    }
                }
            }
        }
        yield return this.GeneratingQueue();
        yield break;
    }

    /// <summary>
    /// Takes a random remaining cell out of the list and uses it if the template fits there.
    /// Otherwise it recurses on the rest and puts the failed cell back after a success. When every
    /// remaining cell fails, it scans a square half a step around the original cell for any fitting
    /// position, and if that also fails it returns the cell to the list. Recursion depth grows with
    /// the number of cells tried.
    /// </summary>
    private bool TryGetRandomIndex(TileTemplate template, IList<Index> indices, Direction direction, int step, out Index index)
    {
        index = default(Index);
        if (indices.Count == 0)
        {
            return false;
        }
        index = indices[World.random.Next(indices.Count)];
        indices.Remove(index);
        if (this.CanPut(template, index, direction))
        {
            return true;
        }
        Index randomIndex;
        if (this.TryGetRandomIndex(template, indices, direction, step, out randomIndex))
        {
            indices.Add(index);
            index = randomIndex;
            return true;
        }
        // For example, step 25 gives a half-width of 12, so from x 30 the scan covers x 18 to 42,
        // clamped to the grid.
        int minX = Mathf.Max(0, index.x - step / 2);
        int maxX = Mathf.Min(this.Width - 1, index.x + step / 2);
        int minY = Mathf.Max(0, index.y - step / 2);
        int maxY = Mathf.Min(this.Height - 1, index.y + step / 2);
        for (int i = minX; i <= maxX; i++)
        {
            for (int j = minY; j <= maxY; j++)
            {
                if (this.CanPut(template, new Index(i, j), direction))
                {
                    index.x = i;
                    index.y = j;
                    return true;
                }
            }
        }
        indices.Add(index);
        return false;
    }

    /// <summary>
    /// Yields the anchor first, then each sibling offset rotated by direction, leaving out offsets
    /// that fall outside the grid. offsets is indexed by sibling position, so it needs at least as
    /// many entries as siblings.
    /// </summary>
    private IEnumerable<Index> GetTileAndSiblingIndices(TileTemplate template, Index index, Direction direction)
    {
        yield return index;
        {
            int i = 0;
            while (i < template.siblings.Count)
            {
                Index sibIndex = index.Offset(template.offsets[i], direction);
                if (this.Contains(sibIndex))
                {
                    yield return (sibIndex);
                }
                i++;
            }
        }
        yield break;
    }

    /// <summary>
    /// Fails when the anchor is outside the grid, when the anchor or any in-grid sibling cell is
    /// occupied or unavailable, or when the anchor's zone lies outside the template's inclusive
    /// zone range. Only the anchor's zone is checked.
    /// </summary>
    private bool CanPut(TileTemplate template, Index index, Direction direction)
    {
        if (!this.Contains(index)) {
                return false;
        }

        IEnumerable<Index> tileAndSiblingIndices = this.GetTileAndSiblingIndices(template, index, direction);
        if (tileAndSiblingIndices.Any((i) => this[i] != null || !this.avialable[i.x, i.y])) {
            return false;
        }

        int zone = worldData.GetZone(index);
        if (zone < template.minZone || zone > template.maxZone) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Groups simple template ids under each zone in their inclusive range. It then visits every
    /// empty cell and places a random id for that cell's zone that has no copy nearby; a cell where
    /// every candidate is nearby stays empty. Template zone ranges must lie within 0 to zonesCount,
    /// or the list lookup throws.
    /// </summary>
    private IEnumerator GeneratingSimples()
    {
        Debug.Log("World is generating simple tiles");
        Dictionary<string, TileTemplate> templates = TileTemplate.GetAll(TileType.Simple);
        Dictionary<int, List<string>> zonesIds = new Dictionary<int, List<string>>();
        for (int i = 0; i <= zonesCount; i++)
        {
            zonesIds[i] = new List<string>();
        }
        foreach (string id in templates.Keys)
        {
            TileTemplate template = templates[id];
            int min = template.minZone;
            int max = template.maxZone;
            for (int i = min; i <= max; i++)
            {
                zonesIds[i].Add(id);
            }
        }
        for (int i = 0; i < this.Width; i++)
        {
            for (int j = 0; j < this.Height; j++)
            {
                if (this.tiles[i, j] == null)
                {
                    Index index = new Index(i, j);
                    int zone = worldData.GetZone(index);
                    string id = this.GetRandomId(zonesIds[zone], index, this.worldData.regionRange);
                    if (!string.IsNullOrEmpty(id))
                    {
                        // AddToQueue resolves Direction.Random from the shared generator.
                        this.AddToQueue(templates[id], index, Direction.Random);
                    }
                }
            }
        }
        yield return this.GeneratingQueue();
        yield break;
    }

    /// <summary>
    /// Scans from index minus range up to, but not including, index plus range, clamped to the
    /// grid. For example, range 2 at x 5 checks x 3 to 6.
    /// </summary>
    private bool HasIdInRange(string id, Index index, int range)
    {
        for (int x = Mathf.Max(0, index.x - range); x < Mathf.Min(this.Width, index.x + range); x++)
        {
            for (int y = Mathf.Max(0, index.y - range); y < Mathf.Min(this.Height, index.y + range); y++)
            {
                if (this.tiles[x, y] != null && this.tiles[x, y].id == id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Picks a random id and removes it while the others are tried, if that id is already within
    /// range. Each removed id is put back before returning, so the list keeps its members while
    /// their order shifts. Returns null when the list is empty or every id is nearby.
    /// </summary>
    private string GetRandomId(List<string> ids, Index index, int range)
    {
        if (ids.Count == 0)
        {
            return null;
        }
        string id = ids[World.random.Next(ids.Count)];
        ids.Remove(id);
        if (this.HasIdInRange(id, index, range))
        {
            string result = this.GetRandomId(ids, index, range);
            ids.Add(id);
            return result;
        }
        ids.Add(id);
        return id;
    }

    /// <summary>
    /// Places a tile and queues it for GeneratingQueue, or skips with a warning if the cell is
    /// taken. A simple tile blocks only its own cell in avialable, while any other type blocks a
    /// square of regionRange around itself. That square keeps later custom and region placements
    /// apart, but GeneratingSimples checks only for null cells.
    /// </summary>
    private void AddToQueue(TileTemplate template, Index index, Direction direction)
    {
        if (this[index] != null)
        {
            Debug.LogWarning("World tile already exists: " + this[index].id + ", index: " + index + " Tried to add tile: " + template.id);
            return;
        }
        int zone = worldData.GetZone(index);
        // Resolved before the siblings are placed, so they share the parent's direction.
        direction = direction.GenerateIfRandom(World.random);
        this[index] = new Tile(template, index, direction, zone);
        this.queue.Add(this[index]);
        if (template.id == "HomeTutorial")
        {
            HomeTutorialTilePosition = this[index].position;
        }
        if (template.type == TileType.Simple)
        {
            this.avialable[index.x, index.y] = false;
        }
        else
        {
            int minX = Mathf.Max(0, index.x - worldData.regionRange);
            int maxX = Mathf.Min(this.Width - 1, index.x + worldData.regionRange);
            int minY = Mathf.Max(0, index.y - worldData.regionRange);
            int maxY = Mathf.Min(this.Height - 1, index.y + worldData.regionRange);
            for (int x = minX; x <= maxX; x++)
            {
                for (int y = minY; y <= maxY; y++)
                {
                    this.avialable[x, y] = false;
                }
            }
        }
        for (int i = 0; i < template.siblings.Count; i++)
        {
            if (template.siblings[i] == null)
            {
                Debug.LogError("Tile sibling is null: " + template.id);
            }
            else
            {
                // Siblings are added through the same method, so an occupied sibling cell is only
                // warned about and skipped, and siblings of siblings are placed too. A sibling cell
                // outside the grid is left out, as CanPut allows.
                Index sibIndex = index.Offset(template.offsets[i], this[index].direction);
                if (this.Contains(sibIndex))
                {
                    this.AddToQueue(template.siblings[i], sibIndex, this[index].direction);
                }
            }
        }
    }

    /// <summary>
    /// Processes the queue in order: each tile is reset and given a creature count drawn between
    /// its zone's min and max inclusive, with the zone clamped to the zones array. For example,
    /// zone 9 with eight zone entries uses entry 7. It yields after the first tile and after every
    /// tilesPerFrame-th tile, so tilesPerFrame 10 yields after items 0, 10 and 20.
    /// </summary>
    private IEnumerator GeneratingQueue()
    {
        for (int i = 0; i < this.queue.Count; i++)
        {
            if (this.queue[i] == null)
            {
                Debug.LogError("Got null tile in queue! Index " + i);
            }
            else
            {
                int zoneIndex = this.queue[i].zone;
                zoneIndex = Mathf.Clamp(zoneIndex, 0, worldData.zones.Length - 1);
                ZoneData zone = worldData.zones[zoneIndex];
                this.queue[i].Reset();
                // Next excludes its upper bound, hence max + 1.
                this.queue[i].AddCreatures(zone.creatures, World.random.Next(zone.min, zone.max + 1));
                this.progress += this.progressStep;
                if (i % this.tilesPerFrame == 0)
                {
                    yield return null;
                }
            }            
        }
        // Emptied so the next phase processes only its own tiles.
        this.queue.Clear();
        yield break;
    }

    // IEnumerable members

    public IEnumerator<Tile> GetEnumerator()
    {
        // Walks the array in storage order, x outer and y inner, skipping empty cells. It throws
        // if called before generation creates tiles.
        foreach (Tile t in this.tiles)
        {
            if (t != null)
            {
                yield return t;
            }
        }
        yield break;
    }

    /// <summary>
    /// The non-generic form forwards to the generic enumerator.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}
