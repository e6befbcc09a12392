/*
 * Represents one grid cell of the world: its template, placement, the object data on it, and a
 * dictionary of terminal states keyed by terminal name. Loading takes a pooled model, places it,
 * loads objects a few per frame, and then passes the tile index to the model's terminals.
 * Unloading first waits until every non-kinematic rigidbody on the tile has become kinematic, then
 * unloads the objects the same way and returns the model to the pool. Template-local offsets for
 * objects and creatures are mapped to the world through the tile's position and rotation.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Tile
{
	/// <summary>
	/// World width of a cell on both x and z; GetPosition and GetIndex both scale by it.
	/// </summary>
	public static float size = 50;
	/// <summary>
	/// Loading and Unloading yield one frame after each this many objects, so with 2 they handle
	/// two objects per frame.
	/// </summary>
	public static int objectsPerFrame = 2;

	public string id;
	/// <summary>
	/// Set by Loading and cleared by Unloading; GetTerminal returns null while it is null.
	/// </summary>
	public TileTemplate model { get; private set; }
	public Index index;
	public Direction direction;
	public int zone;
	public Quaternion rotation;
	public TileState state = TileState.Unloaded;

	public List<ObjectData> objects = new List<ObjectData>();

	/// <summary>
	/// Terminal states keyed by terminal name.
	/// </summary>
	private Dictionary<string, TerminalInfo> togglers = new Dictionary<string, TerminalInfo>();

	public TileTemplate template;

	public Tile(TileTemplate template, Index index, Direction direction, int zone)
	{
		this.template = template;
		this.index = index;
		this.direction = direction;
		this.zone = zone;
		this.id = template.id;
		this.position = GetPosition(index);
		this.rotation = direction.ToWorldRotation();
	}

	public void SerializeTogglers(BinaryWriter writer)
	{
		// A tile with no togglers writes nothing, not even its index.
		if (this.togglers.Count == 0)
		{
			return;
		}
		writer.Write(this.index.x);
		writer.Write(this.index.y);
		writer.Write(this.togglers.Count);
		foreach (var toggler in this.togglers)
		{
			writer.Write(toggler.Key);
			writer.Write((int)toggler.Value.state);
			writer.Write(toggler.Value.withItem);
		}
	}

	public static void DeserializeTogglers(BinaryReader reader, Tile tile, Index index)
	{
		// Reading starts at the count, so the x and y that SerializeTogglers writes before it must
		// already have been read by the caller.
		int num = reader.ReadInt32();
		Debug.Log($"Got {num} togglers at tile {index}");
		var dictionary = new Dictionary<string, TerminalInfo>();
		for (int i = 0; i < num; i++)
		{
			string key = reader.ReadString();
			int num2 = reader.ReadInt32();
			bool withItem = reader.ReadBoolean();
			dictionary[key] = new TerminalInfo
			{
				state = (TerminalState)num2,
				withItem = withItem
			};
			Debug.Log($"Toggler[{key}]: {dictionary[key].ToString()}");
		}
		// Entries are read even when there is no tile, so the stream stays aligned for the next
		// record.
		if (tile == null)
		{
			return;
		}
		foreach (var kvp in dictionary)
		{
			// An existing entry wins; a duplicate is logged and dropped.
			if (tile.togglers.ContainsKey(kvp.Key))
			{
				Debug.LogWarning("Tile already contains toggler " + kvp.Key);
			}
			else
			{
				tile.togglers[kvp.Key] = kvp.Value;
				// GetTerminal finds a terminal only while the model is loaded; otherwise
				// TerminalLoad passes the index to terminals later.
				if (tile.GetTerminal(kvp.Key) != null)
				{
					tile.GetTerminal(kvp.Key).Loaded(index);
				}
			}
		}
	}

	public IEnumerable<KeyValuePair<string, TerminalInfo>> Togglers
	{
		get
		{
			return this.togglers;
		}
	}

	public bool HasNotKinematicObjects
	{
		get
		{
			// Objects without a model are skipped; true if at least one loaded object has a
			// non-kinematic rigidbody.
			var rigidBodies = objects.Where(o => o.model != null).Select(o => o.model.GetComponent<Rigidbody>()).Where(b => b != null).Where(b => !b.isKinematic).ToList();
			return rigidBodies.Count > 0;
		}
	}

	public void Reset()
	{
		foreach (var temp in template.objects)
		{
			var data = new ObjectData(temp.id, ObjectPosition(temp), ObjectEulerAngles(temp), this);
		}
	}

	private Vector3 ObjectPosition(ObjectTemplate temp)
	{
		// Rotates the template's local offset by the tile rotation, then moves it to the tile
		// centre.
		return position + rotation * temp.localPosition;
	}

	private Vector3 ObjectEulerAngles(ObjectTemplate temp)
	{
		return rotation.eulerAngles + temp.localEulerAngles;
	}

	private bool HasGenerated(ObjectTemplate temp)
	{
		foreach (var obj in objects)
		{
			if (obj.id != temp.id) continue;

			// Counts as generated when an object with the same id lies within a squared distance
			// of 0.1, about 0.32 units.
			if ((obj.position - ObjectPosition(temp)).sqrMagnitude < 0.1f)
				return true;
		}

		return false;
	}

	public void AddCreatures(CreatureData[] creatures, int creaturesCount)
	{
		// Never asks for more creatures than there are positions.
		if (this.template.creaturesPositions.Count < creaturesCount)
		{
			creaturesCount = template.creaturesPositions.Count;
		}
		// Random first slot so the run of consecutive slots fits: 5 positions and 3 creatures give
		// Next(2), so slots 0–2 or 1–3.
		int num = World.random.Next(this.template.creaturesPositions.Count - creaturesCount);
		for (int i = 0; i < creaturesCount; i++)
		{
			// Weighted pick from a roll of 0–99, with the last entry as fallback: with chances 30,
			// 50, 20, a roll of 60 drops to 30 after the first entry and picks the second.
			int num2 = World.random.Next(100);
			int num3 = 0;
			while (num3 + 1 < creatures.Length && num2 > creatures[num3].chance)
			{
				num2 -= creatures[num3++].chance;
			}
			Vector3 vector = this.position + this.rotation * this.template.creaturesPositions[num + i];
			var creature = new ObjectData(creatures[num3].id, vector, new Vector3(0f, (float)World.random.Next(360)), this);
			// Only a host, or play without a multiplayer manager, registers creatures for
			// respawning.
			if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost)
			{
				Respawner.Instance.RegisterCreature(creature.uid, this);
			}
		}
	}

	public IEnumerable<Vector3> GetCreaturePositions()
	{
		foreach (var pos in template.creaturesPositions)
		{
			yield return position + rotation * pos;
		}
	}

	public IEnumerator Respawn()
	{
		int createCounter = 0;
		foreach (ObjectTemplate temp in template.objects)
		{
			var prob = RespawnData.Instance.GetDailyProbability(temp.id);

			// A template object reappears with its daily probability, and only if no matching
			// object already exists.
			if (UnityEngine.Random.value <= prob && !HasGenerated(temp))
			{
				createCounter++;
				Debug.Log($"Respawning object {temp.id} at tile {index}");
				var data = new ObjectData(temp.id, ObjectPosition(temp), ObjectEulerAngles(temp));
			}
			// Yields one frame after every 10 objects created.
			if (createCounter >= 10)
			{
				createCounter = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	public delegate void Delegate(Tile tile);

	public IEnumerator Loading()
	{
		// State is set first; the loop stops as soon as Unloading sets Unloaded, which interrupts
		// a load in progress.
		this.state = TileState.Loaded;
		this.model = Pool.Pop<TileTemplate>(this.id);
		this.model.transform.parent = World.current.transform;
		this.model.transform.position = this.position;
		this.model.transform.rotation = this.rotation;
		for (int dataCounter = 0; dataCounter < this.objects.Count && this.state == TileState.Loaded; dataCounter++)
		{
		    this.objects[dataCounter].Load();
		    if ((dataCounter+1) % objectsPerFrame == 0)
		    {
                yield return null;
            }
        }
        if (this.model)
		{
			this.TerminalLoad();
		}
	}

	private void TerminalLoad()
	{
		// Includes inactive children, so terminals on disabled objects also get the index.
		this.model.terminals = this.model.GetComponentsInChildren<Terminal>(true).ToList<Terminal>();
		foreach (Terminal terminal in this.model.terminals)
		{
			terminal.Loaded(this.index);
		}
	}

	public IEnumerator Unloading()
	{
		var notKinematicRBodies = objects.Where(o => o.model != null).Select(o => o.model.GetComponent<Rigidbody>()).
			Where(b => b != null).Where(b => !b.isKinematic).ToList();
		
		// Checks once per frame until all of these bodies have become kinematic.
		while (notKinematicRBodies.Count > 0)
		{
			foreach (var body in notKinematicRBodies.ToArray())
			{
				if (body.isKinematic)
					notKinematicRBodies.Remove(body);
			}
			yield return null;
		}

		this.state = TileState.Unloaded;
		// The model is cleared before objects unload, so GetTerminal returns null from here on;
		// the copy is kept for the pool.
		var copy = this.model;
		this.model = null;
		// Stops early if Loading sets the state back to Loaded.
		for (int dataCounter = 0; dataCounter < this.objects.Count && this.state == TileState.Unloaded; dataCounter++)
		{
			this.objects[dataCounter].Unload();
			if ((dataCounter+1) % objectsPerFrame == 0)
			{
				yield return null;
			}
		}
        Pool.Push(copy);
    }

	public Terminal GetTerminal(string name)
	{
		if (this.model == null) return null;
		foreach (var t in this.model.terminals)
		{
			// Skips terminals that Unity has destroyed.
			if (t && t.name == name)
				return t;
		}
		return null;
	}

	public void SetState(string terminal, TerminalInfo info)
	{
		if (!this.togglers.ContainsKey(terminal))
			this.togglers.Add(terminal, info);
		this.togglers[terminal] = info;
	}

	public void ClearState(string terminal)
	{
		if (this.togglers.ContainsKey(terminal))
			this.togglers.Remove(terminal);
	}

	public TerminalInfo GetState(string terminal)
	{
		if (!this.togglers.ContainsKey(terminal))
			return TerminalInfo.Default;
		return this.togglers[terminal];
	}

	public bool HasTogglers()
	{
		return this.togglers.Count > 0;
	}

	public static Vector3 GetPosition(Index index)
	{
		// Returns the cell centre: index (2,3) with size 50 gives (125, 0, 175).
		return new Vector3((index.x + 0.5f) * size, 0f, (index.y + 0.5f) * size);
	}

	public static Index GetIndex(Vector3 position)
	{
		// The int cast truncates toward zero, so (125, 0, 175) gives (2,3), and x values of both
		// -30 and 30 give 0.
		return new Index((int)(position.x / size), (int)(position.z / size));
	}
}
