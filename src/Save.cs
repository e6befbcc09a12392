/*
 * Creates, writes, lists, loads and deletes save games. Each save is a folder under a per-user
 * root, named by timestamp and player id, holding Config, Quests, Player and World files. Saving
 * runs as a coroutine: guards check that nothing blocks it and that the player, quests and world
 * are all loaded, then each part is written to a _temp file and swapped into place, with failures
 * collected for OnFail. Loading rebuilds a Save from its folder name, reads the config, and keeps
 * the world bytes plus in-memory readers for the player and quest data. The load flags release
 * queued callbacks once their data is marked loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System;

public class Save
{
	#region Public

	/// <summary>
	/// Ends with a separator, so plain concatenation such as path + name builds folder paths, and
	/// GetSaves can strip path.Length characters to get a save name.
	/// </summary>
	public static string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + (BuildProperties.CheckBeta() ? "TheWildEightBeta" : "TheWildEight") + Path.DirectorySeparatorChar;
	/// <summary>
	/// Once true, every later Saving call exits at its first check. Both constructors reset it to
	/// false.
	/// </summary>
	public static bool lastSave = false;
	public static bool emulateSaveFailure = false;

	public static Save current { get; private set; }

	
	/// <summary>
	/// Requires current to be set; there is no null check.
	/// </summary>
	public static string pathToSave { get { return path + current.name; }}

	/// <summary>
	/// The numeric order matters: load decisions compare members with &lt; and &gt;=, so new
	/// formats must be appended with higher values.
	/// </summary>
	public enum FormatVersion : int
	{
		Unknown = 0,
		v0_2 = 1,
		v0_3 = 2,
		v0_4 = 3,
		v0_5 = 4,
		v0_6 = 5,
		v0_7 = 6,
		v0_7_1 = 7,
		v0_8 = 8,
		v0_8_1 = 9,
		v0_8_2 = 10,
		v0_8_3 = 11,
		v0_8_4 = 12,
		v0_8_5 = 13,
		v0_8_6 = 14,
		WildMap = 15,
		PlayerMarker = 16,
		ExtendedQuestData = 17,
		ExtendedTaskData = 18,
		Version_1_0_2_hotfix = 19,
		V_1_1_1 = 20,
		Release_0_13_0 = 21,
		Release_2_0_0 = 22,
		Release_2_1_1 = 23,
		TheBorder = 24,
	}

	public const FormatVersion latestFormatVersion = FormatVersion.TheBorder;
	#endregion






	/// <summary>
	/// Builds a save for the running game from live state. The folder name is the timestamp in
	/// "yyyy-MM-dd-HH-mm-ss" form, then a space, then the player id, which the name-based
	/// constructor splits apart again.
	/// </summary>
	private Save()
	{
		time = DateTime.Now;
		playerId = Player.local.id;
		seed = World.seed;
		name = time.ToString("yyyy-MM-dd-HH-mm-ss") + " " + playerId;
		// A single-player game runs on a manager too, with no room.
		isMultiplayer = MultiplayerManager.instance != null && MultiplayerManager.instance.roomName != null;
		if (isMultiplayer)
		{
			friendlyFire = MultiplayerManager.instance.friendlyFire;
		}
		roomName = !isMultiplayer ? string.Empty : MultiplayerManager.instance.roomName;
		gameMode = (int)Profile.currentMode;
		deserializedFormatVersion = latestFormatVersion;
		lastSave = false;
	}

	/// <summary>
	/// A name without a space throws at parts[1], and a missing or short Config.byte throws from
	/// ReadConfig; GetSaves catches both. A failed date parse leaves time at default(DateTime).
	/// </summary>
	private Save(string name)
	{
		this.name = name;
		string[] parts = name.Split(' ');
		DateTime date;
		DateTime.TryParseExact(name.Split(' ')[0], "yyyy-MM-dd-HH-mm-ss", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date);
		time = date;
		playerId = parts[1];
		string path = ConfigPath(name);
		Debug.Log("Reading config at " + path);
		ReadConfig(ReadFile(ConfigPath(name)));
		lastSave = false;
	}


	#region Saves Info

	public string name { get; private set; }
	public string Date { get { return name.Split(' ')[0]; } }
	public DateTime time { get; private set; }
	public string playerId { get; private set; }

	public int seed { get; private set; }

	public bool isMultiplayer { get; private set; }

	public string roomName { get; private set; }

	public int gameMode { get; private set; }

	public int daysCount { get; private set; }

	public int startTileIndex { get; private set; }

	public byte[] world { get; private set; }

	/// <summary>
	/// Reads the whole Player file from memory, so no file handle stays open.
	/// </summary>
	public System.IO.BinaryReader playerReader { get; private set; }

	public System.IO.BinaryReader questReader { get; private set; }

	public byte[] tutorial { get; private set; }


	/// <summary>
	/// Callback for save internal event
	/// </summary>
	private event Action _onQuestsLoaded = () => { };

	/// <summary>
	/// Callback for save internal event
	/// </summary>
	private event Action _onPlayerLoaded = () => { };

	/// <summary>
	/// Callback for save internal event
	/// </summary>
	private event Action _onWorldLoaded = () => { };

	// Asynchronous loading indicators
	private bool _questsLoaded;

	/// <summary>
	/// Setting true runs the queued callbacks once. Setting either value then empties the queue, so
	/// setting false drops pending callbacks.
	/// </summary>
	public bool questsLoaded
	{
		get { return _questsLoaded; }
		set
		{
			if (value)
			{
				_onQuestsLoaded();
			}
			_onQuestsLoaded = () => { };
			_questsLoaded = value;
		}
	}

	private bool _playerLoaded;

	public bool playerLoaded
	{
		get { return _playerLoaded; }
		set
		{
			if (value)
			{
				_onPlayerLoaded();
			}
			_onPlayerLoaded = () => { };
			_playerLoaded = value;
		}
	}

	private bool _worldLoaded;

	public bool worldLoaded
	{
		get { return _worldLoaded; }
		set
		{
			if (value)
			{
				_onWorldLoaded();
			}
			_onWorldLoaded = () => { };
			_worldLoaded = value;
		}
	}

	private bool isSaving;

	/// <summary>
	/// Runs the callback at once if the quests are already loaded; otherwise it waits for
	/// questsLoaded to be set true. The two methods below follow the same rule.
	/// </summary>
	public void OnQuestsLoaded(Action callback)
	{
		if (_questsLoaded)
		{
			callback();
		}
		else
		{
			_onQuestsLoaded += callback;
		}
	}

	public void OnPlayerLoaded(Action callback)
	{
		if (_playerLoaded)
		{
			callback();
		}
		else
		{
			_onPlayerLoaded += callback;
		}
	}

	public void OnWorldLoaded(Action callback)
	{
		if (_worldLoaded)
		{
			callback();
		}
		else
		{
			_onWorldLoaded += callback;
		}
	}

	#region Info
	public int daysLived { get { return Mathf.RoundToInt(DayNightControl.Instance.time / DayNightControl.Instance.dayCycleLength); } }
	/// <summary>
	/// Game time in seconds is split into rounded hours and minutes: time 4500 gives 1.25 → 1 hour
	/// and 900 / 60 → 15 minutes.
	/// </summary>
	public int gameTimeHours { get { return Mathf.RoundToInt(DayNightControl.Instance.time / 3600f); } }
	public int gameTimeMinutes { get { return Mathf.RoundToInt((DayNightControl.Instance.time % 3600f) / 60f); } }
	#endregion
	#endregion




	#region MainStuff

	// Only clears data
	public static void Clear()
	{
		current = null;
	}

	public static void CreateSaveFile()
	{
		current = new Save();
		//Creating new folder
		Directory.CreateDirectory(path + current.name);
		// A new game has nothing to load, so all three flags are set here and Saving's load checks
		// pass.
		current.playerLoaded = true;
		current.questsLoaded = true;
		current.worldLoaded = true;
	}

	/// <summary>
	/// In multiplayer, collects the unpacked buildings of every non-null transport's Player;
	/// otherwise returns all of the local player's buildings.
	/// </summary>
	static IEnumerable<BuildingInfo> BuildingsToSave()
	{
		if (MultiplayerManager.instance)
		{
			return MultiplayerManager.instance.allTransports.Values.Where(t => t != null).SelectMany(t => t.GetComponent<Player>().buildings.Where(x => !x.isPacked));
		}
		return Player.local.buildings;
	}

	static void SaveExceptionHandler(Exception e)
	{
		// Goes into current's list, which Saving reports and clears after each run.
		current.savingExceptions.Add(e);
	}

	private List<Exception> savingExceptions = new List<Exception>();

	/// <summary>
	/// Each early exit below ends the coroutine without calling OnSuccess or OnFail.
	/// </summary>
	public static IEnumerator Saving(Action OnSuccess, Action<List<Exception>> OnFail, bool last = true)
	{
		Debug.Log("Saving begin");
		if (lastSave)
		{
			Debug.Log("Last Save was founded, cancelling");
			yield break;
		}

		if (current == null)
		{
			CreateSaveFile();
			Debug.Log("Created new save with name " + current.name);
		}
		else
		{
			Debug.Log("Using existing save with name " + current.name);
		}

		if (current.blockSave)
		{
			Debug.Log("Saving blocked, cancelling");
			yield break;
		}

		if (current.isSaving)
		{
			Debug.Log("Already saving, cancelling");
			yield break;
		}

		if (!current.playerLoaded)
		{
			Debug.Log("Player not loaded, cancelling");
			yield break;
		}

		if (!current.questsLoaded)
		{
			Debug.Log("Quests not loaded, cancelling");
			yield break;
		}

		if (!current.worldLoaded)
		{
			Debug.Log("World not loaded, cancelling");
			yield break;
		}

		if (last)
		{
			// Only ever sets the flag to true; a save with last false leaves it unchanged.
			lastSave = last;
		}

		// Blocks a second Saving run while this one yields across frames.
		current.isSaving = true;
		var name = current.name;
		// Write to temp files first, rename at the
		// end to avoid corrupting save if exception occurs
		var configPathTemp = ConfigPath(name, true);
		var questPathTemp = QuestPath(name, true);
		var playerPathTemp = PlayerPath(name, true);
		var worldPathTemp = WorldPath(name, true);

		// A try with finally, and no catch, may contain yield in an iterator. The finally deletes
		// leftover temp files; File.Delete does not throw when a file is already gone after a
		// successful replace.
		try 
		{
			if (emulateSaveFailure)
			{
				yield return new WaitForSecondsRealtime(1f);
				SaveExceptionHandler(new Exception("Emulated save failure!"));
			}

			// Each write catches and records its own exceptions, so the later files are still
			// attempted.
			WriteFile(configPathTemp, current.WriteConfig, SaveExceptionHandler);
			WriteFile(questPathTemp, Singleton<QuestSystem>.GetInstance().Serialize, SaveExceptionHandler);
			WriteFile(playerPathTemp, (bw, exHandler) => Player.local.Serialize(bw, last, exHandler), SaveExceptionHandler);
			// The world is written by a nested coroutine that Unity runs to completion before the
			// replacements below.
			yield return WriteFileCoroutine(worldPathTemp, (bw, exHandler) => World.current.Serializing(bw, exHandler, true), SaveExceptionHandler);

			// Replace old files with new ones;
			var configPath = ConfigPath(name);
			Debug.Log("Writing to " + configPath);
			ReplaceFile(configPathTemp, configPath);

			var questPath = QuestPath(name);
			Debug.Log("Writing quests to " + questPath);
			ReplaceFile(questPathTemp, questPath);

			var playerPath = PlayerPath(name);
			Debug.Log("Writing player to " + playerPath);
			ReplaceFile(playerPathTemp, playerPath);

			var worldPath = WorldPath(name);
			Debug.Log("Writing world to " + worldPath);
			ReplaceFile(worldPathTemp, worldPath);
		}
		finally 
		{
			current.isSaving = false;
			System.IO.File.Delete(configPathTemp);
			System.IO.File.Delete(questPathTemp);
			System.IO.File.Delete(playerPathTemp);
			System.IO.File.Delete(worldPathTemp);
		}

		Debug.Log("Saving end");

		// The outcome depends only on the collected exceptions; clearing them afterwards lets the
		// next save start with an empty list.
		if (current.savingExceptions.Count > 0)
		{
			if (OnFail != null)
			{
				OnFail(current.savingExceptions);
			}
		}
		else
		{
			if (OnSuccess != null)
			{
				OnSuccess();
			}
		}
		current.savingExceptions.Clear();
	}

	/// <summary>
	/// Uses File.Replace with no backup when an earlier file exists, and a plain move on the first
	/// save. A failure is logged and recorded rather than thrown.
	/// </summary>
	static void ReplaceFile(string tempPath, string destPath)
	{
		try
		{
			if (System.IO.File.Exists(destPath))
			{
				System.IO.File.Replace(tempPath, destPath, null);
			}
			else
			{
				System.IO.File.Move(tempPath, destPath);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			SaveExceptionHandler(e);
		}
	}

	static void WriteFile(string filePath, Action<System.IO.BinaryWriter, Action<Exception>> writeDelegate, Action<Exception> exceptionHandler)
	{
		try 
		{
			// FileMode.Create truncates or creates the file. Both usings dispose the writer and
			// the stream before the method returns, which flushes the data.
			using (var fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create))
			using (var bw = new System.IO.BinaryWriter(fs))
			{
				writeDelegate(bw, exceptionHandler);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			exceptionHandler(e);
		}
	}

	/// <summary>
	/// The stream is opened in its own try because a yield cannot sit inside a try that has a
	/// catch. If opening fails, the error is recorded and nothing is written; otherwise the stream
	/// stays open across frames until writeCoroutine finishes.
	/// </summary>
	static IEnumerator WriteFileCoroutine(string filePath, Func<System.IO.BinaryWriter, Action<Exception>, IEnumerator> writeCoroutine, Action<Exception> exceptionHandler)
	{
		System.IO.FileStream fs = null;
		try
		{
			fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			exceptionHandler(e);
		}
		if (fs == null)
		{
			yield break;
		}
		using (fs)
		using (var bw = new System.IO.BinaryWriter(fs))
		{
			yield return writeCoroutine(bw, exceptionHandler);
		}
	}

	static System.IO.BinaryReader ReadFile(string filePath)
	{
		// Loads the whole file into memory; a missing file throws to the caller.
		byte[] data = System.IO.File.ReadAllBytes(filePath);
		return new System.IO.BinaryReader(new System.IO.MemoryStream(data));
	}

	enum PathType : int
	{
		Main = 0,
		Temp = 1
	}


	static string SavePath(string saveName)
	{
		return System.IO.Path.Combine(path, saveName);
	}

	static string FilePath(string saveName, string fileName, bool temp)
	{
		if (temp)
		{
			// For example, "Config.byte" becomes "Config.byte_temp" in the same save folder.
			fileName = fileName + "_temp";
		}
		return System.IO.Path.Combine(SavePath(saveName), fileName);
	}

	static string ConfigPath(string saveName, bool temp = false) { return FilePath(saveName, "Config.byte", temp); }
	static string WorldPath(string saveName, bool temp = false) { return FilePath(saveName, "World.byte", temp); }
	static string PlayerPath(string saveName, bool temp = false) { return FilePath(saveName, "Player.byte", temp); }
	static string QuestPath(string saveName, bool temp = false) { return FilePath(saveName, "Quests.byte", temp); }

	#endregion

	
	#region Load/Delete

	/// <summary>
	/// Any missing file makes this throw, with current already replaced by the new Save.
	/// </summary>
	public static void Load(string name)
	{
		current = new Save(name);
		// Load world;
		string worldPath = WorldPath(name);
		Debug.Log("Loading world at " + worldPath);
		current.world = System.IO.File.ReadAllBytes(worldPath);
		// Open player file
		string playerPath = PlayerPath(name);
		Debug.Log("Loading player at " + playerPath);
		current.playerReader = ReadFile(playerPath);
		// Open quests file
		string questPath = QuestPath(name);
		Debug.Log("Loading quests at " + questPath);
		current.questReader = ReadFile(questPath);
		Profile.SetGameMode((GameMode)current.gameMode);
	}

	public static void Delete(string name)
	{
		// Deletes the folder recursively, including all four files.
		System.IO.Directory.Delete(path + name, true);
	}

	public static void Delete()
	{
		if (current == null)
		{
			return;
		}
		Delete(current.name);
		current = null;
	}


	/// <summary>
	/// The root folder is created if absent. Every subdirectory becomes a Save, and one that fails
	/// to read is logged and skipped. Sorting by name puts saves in timestamp order, oldest first,
	/// because the name starts with a fixed-width timestamp.
	/// </summary>
	public static List<Save> GetSaves()
	{
		List<Save> saves = new List<Save>();
		if (!System.IO.Directory.Exists(path))
		{
			System.IO.Directory.CreateDirectory(path);
		}
		string[] dirs = System.IO.Directory.GetDirectories(path);
		foreach (string dir in dirs)
		{
			Debug.Log("Trying to load save from dir " + dir);
			try
			{
				Save save = new Save(dir.Remove(0, path.Length));
				saves.Add(save);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Debug.Log("save " + dir.Remove(0, path.Length) + " broken");
			}
		}
		Debug.Log("Loaded " + saves.Count + " saves");
		saves.Sort((p1, p2) => p1.name.CompareTo(p2.name));
		return saves;
	}
	#endregion


	#region Serialization

	static FormatVersion VersionFrom(float version)
	{
		// Compares floats exactly, using the same expression VersionToFloat used when writing, so
		// stored values map back. For example, 0.9 gives (85 + v − 13) / 100 = 0.9 at v = 18,
		// which is ExtendedTaskData.
		for (var v = FormatVersion.v0_8_6; v <= latestFormatVersion; v++)
			if (version == VersionToFloat(v))
				return v;
		if (version == 0.85f)
			return FormatVersion.v0_8_5;
		if (version == 0.84f)
			return FormatVersion.v0_8_4;
		if (version == 0.83f)
			return FormatVersion.v0_8_3;
		if (version == 0.82f)
			return FormatVersion.v0_8_2;
		if (version == 0.81f)
			return FormatVersion.v0_8_1;
		if (version == 0.8f)
			return FormatVersion.v0_8;
		if (version == 0.71f)
			return FormatVersion.v0_7_1;
		if (version == 0.7f)
			return FormatVersion.v0_7;
		if (version == 0.6f)
			return FormatVersion.v0_6;
		if (version == 0.5f)
			return FormatVersion.v0_5;
		if (version == 0.4f)
			return FormatVersion.v0_4;
		if (version == 0.3f)
			return FormatVersion.v0_3;
		// Any other value, including the 0.2 format, becomes Unknown.
		return FormatVersion.Unknown;
	}

	static float VersionToFloat(FormatVersion version)
	{
		switch(version)
		{
			case FormatVersion.v0_3:
				return 0.3f;
			case FormatVersion.v0_4:
				return 0.4f;
			case FormatVersion.v0_5:
				return 0.5f;
			case FormatVersion.v0_6:
				return 0.6f;
			case FormatVersion.v0_7:
				return 0.7f;
			case FormatVersion.v0_7_1:
				return 0.71f;
			case FormatVersion.v0_8:
				return 0.8f;
			case FormatVersion.v0_8_1:
				return 0.81f;
			case FormatVersion.v0_8_2:
				return 0.82f;
			case FormatVersion.v0_8_3:
				return 0.83f;
			case FormatVersion.v0_8_4:
				return 0.84f;
			case FormatVersion.v0_8_5:
				return 0.85f;
			case FormatVersion.v0_8_6:
			case FormatVersion.WildMap:
			case FormatVersion.PlayerMarker:
			case FormatVersion.ExtendedQuestData:
			case FormatVersion.ExtendedTaskData:
			case FormatVersion.Version_1_0_2_hotfix:
			case FormatVersion.V_1_1_1:
			case FormatVersion.Release_0_13_0:
			case FormatVersion.Release_2_0_0:
			case FormatVersion.Release_2_1_1:
			case FormatVersion.TheBorder:
				// One hundredth per format after 0.85: v0_8_6 is 0.86, TheBorder 0.96.
				return (85 + (int)version - (int)FormatVersion.v0_8_5) / 100f;
			default:
				// Unknown and v0_2 have no float and give -1.
				return -1f;
		}
	}

	/// <summary>
	/// Saves older than v0_8_5, and Unknown ones, need their world regenerated.
	/// </summary>
	public bool RegenWorldOnLoad { get { return deserializedFormatVersion < FormatVersion.v0_8_5; } }

	public bool SupportedSaveVersion
	{
		get
		{
			// Unknown and v0_2 are rejected; a new save has the latest version and passes.
			return deserializedFormatVersion >= FormatVersion.v0_3;
		}
	}

	public FormatVersion deserializedFormatVersion { get; private set; }


	private void WriteConfig(System.IO.BinaryWriter writer, Action<Exception> exceptionHandler)
	{
		// The write order must match ReadConfig exactly: seed, multiplayer flag, room name,
		// version float, start tile, mode, day count, deaths, completion, total days, friendly
		// fire.
		try
		{
			writer.Write(seed);
			writer.Write(isMultiplayer);
			writer.Write(roomName);
			writer.Write(VersionToFloat(latestFormatVersion));
			writer.Write(World.current.startTileIndex);
			writer.Write((int)Profile.currentMode);
			writer.Write(DayNightControl.Instance.DayCount);

			writer.Write(deathCount);
			writer.Write(gameCompleted);
			writer.Write(totalDays);

			writer.Write(friendlyFire);
		}
		catch(Exception e)
		{
			exceptionHandler(e);
		}
	}

	private void ReadConfig(System.IO.BinaryReader reader)
	{
		seed = reader.ReadInt32();
		isMultiplayer = reader.ReadBoolean();
		roomName = reader.ReadString();

		// Defaults are set first, so an older or shorter file keeps them for any field it lacks.
		var deserVersion = -1f;
		startTileIndex = -1;
		gameMode = 0;
		daysCount = 0;
		deathCount = 0;
		gameCompleted = false;
		totalDays = 0;
		try
		{
			// An unmatched float yields Unknown, which is below v0_4, so the death, completion and
			// total-day fields are then skipped.
			deserVersion = reader.ReadSingle();
			deserializedFormatVersion = VersionFrom(deserVersion);
			startTileIndex = reader.ReadInt32();
			gameMode = reader.ReadInt32();
			daysCount = reader.ReadInt32();

			if (deserializedFormatVersion >= FormatVersion.v0_4)
			{
				deathCount = reader.ReadInt32();
				gameCompleted = reader.ReadBoolean();
				totalDays = reader.ReadInt32();
			}
		}
		catch(System.IO.EndOfStreamException e)
		{
			Debug.Log("Some data absent from save file. Using default values\nException: " + e.ToString());
		}

		if (deserializedFormatVersion >= FormatVersion.v0_8_4)
		{
			// Formats before v0_8_4 keep the initial value true.
			friendlyFire = reader.ReadBoolean();
		}
	}
	#endregion

	#region Save's API
	public int deathCount;
	public int totalDays;
	public bool friendlyFire = true;
	public bool gameCompleted;
	/// <summary>
	/// When true, Saving exits before writing. It is not stored in the config.
	/// </summary>
	public bool blockSave;
	#endregion
}
