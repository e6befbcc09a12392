/*
 * Schedules daily world respawns. RespawnData is a ScriptableObject set through its static
 * Instance, which must be assigned before Respawner.Awake reads it. It holds respawn probabilities
 * by id, the creature respawn interval in days and the distance rule. Respawner maps each living
 * creature's uid to its tile. When a creature is queued it moves into a dead list. DailyRespawn,
 * which runs only on the host or without a multiplayer manager, refills every tile no player is
 * near. Every interval it rolls a respawn for each dead creature. Serialize and Deserialize save
 * and restore the counter, map and list in the same field order.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class RespawnProb
{
	public string id;
	[Range(0, 1)]
	public float probability;
}

[CreateAssetMenu(fileName = "RespawnData", menuName = "Data/Respawn data")]
public class RespawnData : ScriptableObject
{
	private static RespawnData _instance;

	private const string SYSTEM_PATH = "Assets/Data/RespawnData.asset";

	[SerializeField]
	private List<RespawnProb> probabilities;
	[Tooltip("Measured in days")]
	public int respawnInterval = 3;
	[Range(0, 1)]
	public float defaultCreatureRespawnProbability = 0.3f;
	public float creatureRespawnDistanceThreshold = 30;

	public static RespawnData Instance
	{
		get
		{
			return _instance;
		}
		set { _instance = value; }
	}
	
	public float GetDailyProbability(string id)
	{
		var prob = probabilities.FirstOrDefault(p => p.id == id);
		// An id with no entry never respawns daily.
		return prob != null ? prob.probability : 0;
	}

	public float GetCreatureRespawnProbability(string id)
	{
		var prob = probabilities.FirstOrDefault(x => x.id == id);
		// Unlike the daily lookup, an id with no entry falls back to the default creature
		// probability.
		return prob != null ? prob.probability : defaultCreatureRespawnProbability;
	}
}

[RequireComponent(typeof(World))]
public class Respawner : MonoBehaviour {
	[System.Serializable]
	private class DeadCreature
	{
		public readonly string id;
		public readonly Tile tile;

		public DeadCreature(string id, Tile tile)
		{
			this.id = id;
			this.tile = tile;
		}
	}

	private World _world;
	private List<DeadCreature> deadCreatures;
	private Dictionary<uint, Tile> tileByUid;
	private int daysUntilCreatureRespawn;

	[SerializeField]
	private int tilesPerFrame = 20;
	[SerializeField]
	private int creaturesPerFrame = 20;

	private World World
	{
		// Looks up the World component on first use and caches it.
		get { return _world = _world ?? GetComponent<World>(); }
	}

	public static Respawner Instance { get; private set; }

	private void OnEnable()
	{
		// Instance always points to the most recently enabled Respawner and becomes null when it
		// is disabled.
		Instance = this;
	}

	private void OnDisable()
	{
		Instance = null;
	}

	public void Awake()
	{
		daysUntilCreatureRespawn = RespawnData.Instance.respawnInterval;
		deadCreatures = new List<DeadCreature>();
		tileByUid = new Dictionary<uint, Tile>();
	}

	public void RegisterCreature(uint uid, Tile tile)
	{
		tileByUid[uid] = tile;
	}

	public void QueueForRespawn(string id, uint uid)
	{
		Tile tile;
		// Creatures that were never registered are ignored; a queued uid is dropped from the map,
		// so queuing it twice adds it once.
		if (!tileByUid.TryGetValue(uid, out tile))
			return;
		
		deadCreatures.Add(new DeadCreature(id, tile));
		tileByUid.Remove(uid);
	}
	 
	public void DailyRespawn()
	{
		if (MultiplayerManager.instance && !MultiplayerManager.instance.isHost)
			return;
		
		StartCoroutine(RespawnObjects());
		// Counts down days, e.g. with an interval of 3 creatures respawn on every third call and
		// the counter resets to 3.
		daysUntilCreatureRespawn--;
		if (daysUntilCreatureRespawn == 0)
		{
			daysUntilCreatureRespawn = RespawnData.Instance.respawnInterval;
			StartCoroutine(RespawnCreatures());
		}
	}

	private IEnumerator RespawnObjects()
	{
		Debug.Log("Respawning items at inactive tiles...");
		int tilesCounted = 0;
		var allActives = World.AllPlayerActives().ToList();
		foreach (var t in World)
		{
			if (t == null)
				continue;
			// Tiles in any player's active set are skipped, so respawns never happen in view.
			if (allActives.Contains(t.index))
				continue;
			yield return t.Respawn();
			// Yields a frame after tiles 0, 20, 40 and so on, because the count is compared before
			// it is incremented.
			if (tilesCounted++%tilesPerFrame == 0)
				yield return new WaitForEndOfFrame();
		}
		Debug.Log("Respawn complete!");
	}

	private IEnumerator RespawnCreatures()
	{
		var rest = new List<DeadCreature>();
		int count = 0;
		foreach (var c in deadCreatures)
		{
			if (c.tile == null)
				continue;
			
			var positions = c.tile.template.creaturesPositions;
			var relPos = positions[Random.Range(0, positions.Count)];
			var position = c.tile.position + c.tile.rotation*relPos;
	
			// respawn by chance only, and never near the local player
			if (Random.value > RespawnData.Instance.GetCreatureRespawnProbability(c.id) 
				|| Vector3.Distance(position, Player.local.position) < RespawnData.Instance.creatureRespawnDistanceThreshold)
			{
				rest.Add(c);
				continue;
			}
			var creature = new ObjectData(c.id, position, new Vector3(0, World.random.Next(360)), c.tile);
			// Registering the new uid lets this creature be queued again when it dies.
			RegisterCreature(creature.uid, c.tile);
			if (count++ % creaturesPerFrame == 0)
				yield return new WaitForEndOfFrame();
		}
		deadCreatures = rest;
	}

	/// <summary>
	/// Layout: int days left; int count, then per entry uint uid and the tile's x and y; int count,
	/// then per entry string id and tile x and y.
	/// </summary>
	public void Serialize(BinaryWriter writer)
	{
		writer.Write(daysUntilCreatureRespawn);
		writer.Write(tileByUid.Count);
		foreach (var id in tileByUid)
		{
			writer.Write(id.Key);
			writer.Write(id.Value.index.x);
			writer.Write(id.Value.index.y);
		}
		writer.Write(deadCreatures.Count);
		foreach (var deadCreature in deadCreatures)
		{
			writer.Write(deadCreature.id);
			writer.Write(deadCreature.tile.index.x);
			writer.Write(deadCreature.tile.index.y);
		}
	}
	
	public void Deserialize(BinaryReader reader)
	{
		Debug.Log("Deserializing Respawner");
		tileByUid.Clear();
		deadCreatures.Clear();
		daysUntilCreatureRespawn = reader.ReadInt32();
		Debug.LogFormat("DaysUntilCreatureRespawn: {0}", daysUntilCreatureRespawn);
		int trackedCreaturesCount = reader.ReadInt32();
		Debug.LogFormat("Reading {0} registered creatures", trackedCreaturesCount);
		for (var i = 0; i < trackedCreaturesCount; i++)
		{
			var uid = reader.ReadUInt32();
			var x = reader.ReadInt32();
			var y = reader.ReadInt32();
			Debug.LogFormat("Registered: uid = {0}, tile = ({1}, {2})", uid, x, y);
			// Tiles are looked up in World.current, so the world's tiles must exist before this
			// runs; a duplicate uid throws on Add.
			tileByUid.Add(uid, World.current[new Index(x,y)]);
		}
		Debug.Log("Done reading registered creatures");
		int queuedCreaturesCount = reader.ReadInt32();
		Debug.LogFormat("Reading {0} dead creatures", queuedCreaturesCount);
		for (var i = 0; i < queuedCreaturesCount; i++)
		{
			var id = reader.ReadString();
			var x = reader.ReadInt32();
			var y = reader.ReadInt32();
			Debug.LogFormat("Dead: id = {0}, tile = ({1}, {2})", id, x, y);
			deadCreatures.Add(new DeadCreature(id, World.current[new Index(x,y)]));
		}
		Debug.Log("Done reading dead creatures");
		Debug.Log("Respawner was successfully deserialized");
	}
}
