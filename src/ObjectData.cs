/*
 * Keeps a static registry of placed world objects keyed by uid, tracks which uids differ from the
 * generated world, and saves and loads those uids. Constructors add objects to the registry and,
 * through UpdateTile, to a tile's object list, where the tile's state decides whether a pooled
 * model is loaded. Changing position, health or param puts the uid in the changed set. New uids
 * come from a per-network-id counter, so peers allocate from separate blocks. ClearAll must run
 * before any other static member, since the registry and the changed set start out null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class ObjectData {

	/* Dictionary */

	private static Dictionary<uint, ObjectData> all = null;
	private static HashSet<uint> changed = null; // changed objects uids

	/// <summary>
	/// Size of each network id's uid block; with a counter start of 100, network id 2 allocates
	/// from 2 * 100000000 + 100 = 200000100 upward.
	/// </summary>
	private const uint UIDS_PER_OWNER = 100000000;
	private const uint COUNTER_START = 100;

	public readonly uint uid;
	public int idHash { get; private set; }
	public bool isShared = true;

	private bool changable { get { return UidChangable(uid); } }
	/// <summary>
	/// Uids under 100 are never put in the changed set or placed on tiles, so SerializeObjects
	/// never writes them.
	/// </summary>
	public static bool UidChangable(uint uid) {
		return uid >= COUNTER_START;
	}

	public PlayerCharacter owner { get; private set; }
	public Vector3 position { get; private set; }
	public Vector3 eulerAngles { get; private set; }
	public ObjectModel model { get; private set; }
	public Tile tile { get; private set; }

	public string id {
		get { return Prefab.GetId(idHash); }
		set { idHash = Prefab.GetHash(value); }
	}

	private float _health = 0;
	public float health {
		get { return _health; }
		set { _health = value; Change(); }
	}
	private int _param = 0;
	public int param {
		get { return _param; }
		set { _param = value; Change(); }
	}

	public bool isLocal { get { return Player.local != null && Player.local.Character == owner; } }
	public bool isChanged { get { return changed.Contains(uid); } }

	/// <summary>
	/// True once Remove has taken the uid out of the registry, even though the uid stays in the
	/// changed set so that its removal is saved.
	/// </summary>
	public bool removed { get { return !all.ContainsKey(uid); } }

	private ObjectData() : this(MakeNewUid()) { }

	/// <summary>
	/// A uid of 0 means allocate a new one. The constructor does not add the object to all; callers
	/// do that. It raises the counter when the uid falls in this peer's block, so later allocations
	/// skip it.
	/// </summary>
	private ObjectData(uint i_uid) {
		if (i_uid == 0) {
			i_uid = MakeNewUid();
		}
		uid = i_uid;
		UpdateCounterToInclude(this);
	}

	/// <summary>
	/// Adds the object to the given tile without calling Change, so its uid is not put in the
	/// changed set and the object is not saved unless it is modified later. Health starts at the
	/// prefab maximum.
	/// </summary>
	public ObjectData(string id, Vector3 position, Vector3 eulerAngles, Tile tile) : this() {
		this.id = id;
		this.position = position;
		this.eulerAngles = eulerAngles;
		this.tile = tile;
		_health = GetHealthMax (id);
		// Drops any earlier object holding this uid, without sync, before adding, so all.Add does
		// not throw on a duplicate key.
		Remove(uid);
		all.Add(uid, this);
		tile.objects.Add(this);
	}

	private static uint UidForCharacter(PlayerCharacter character) {
		return (byte)character;
	}

	/// <summary>
	/// Builds an object from received CreateData with sync off, so creating it here does not send
	/// it out again.
	/// </summary>
	public static void Create(CreateData data) {
		new ObjectData(Prefab.GetId(data.idHash), data.position, data.eulerAngles, data.owner, data.uid,
			null, false, data.health, data.param);
	}

	/// <summary>
	/// float.MinValue and int.MinValue are sentinels: an unset health becomes the prefab maximum,
	/// and an unset param stays 0.
	/// </summary>
	public ObjectData(string id,Vector3 position,Vector3 eulerAngles,PlayerCharacter owner=PlayerCharacter.None,uint i_uid = 0,ObjectModel model = null,bool sync = false,
		float health=float.MinValue,int param=int.MinValue):this(i_uid) {
		ObjectData existingData = Get (this.uid);
		// On a duplicate uid it logs and returns, leaving the new instance out of all and off
		// every tile, so the existing object is untouched.
		if (existingData != null) {
			Debug.LogError ("Can't add object data with uid " + this.uid + " duplicate with " + existingData.DebugId);
			return;
		}
		// Change only reads uid, so it can run before the other fields are set.
		Change();
		this.owner = owner;
		this.id = id;
		this.position = position;
		this.eulerAngles = eulerAngles;
		this.model = model;
		if (health != float.MinValue) {
			_health = health;
		} else {
			_health = GetHealthMax (id);
		}
		if (param != int.MinValue) {
			_param = param;
		}
		all.Add(uid, this);
		UpdateTile();

		// With sync on, the resolved values are sent, including a health taken from the prefab
		// maximum.
		if (sync) {
			CreateData createData = new CreateData();
			createData.uid = this.uid;
			createData.owner = this.owner;
			createData.idHash = this.idHash;
			createData.position = position;
			createData.eulerAngles = eulerAngles;
			createData.health = this._health;
			createData.param = this._param;
			WorldSync.Create(createData);
		}
	}

	/// <summary>
	/// The uid is the owner's enum value cast to byte, so each character has one fixed uid and a
	/// new object replaces the previous one. The object gets no position, tile or health.
	/// </summary>
	public ObjectData(string id,PlayerCharacter owner,ObjectModel model) : this(UidForCharacter(owner)) {
		this.id = id;
		this.model = model;
		this.owner = owner;
		Remove(uid);
		all.Add(uid, this);
	}

	public void Hide(bool sync = true) {
		// Moving to the origin goes through Move, so the object is marked changed and moved to the
		// tile nearest the origin.
		Move(new Vector3(0, 0, 0));
		if (sync) {
			WorldSync.Hide(uid);
		}
	}

	public void Remove(bool sync = true) {
		Debug.Log("Removing object " + id + " uid " + uid+" sync "+sync);
		if (model != null) {
			Unload();
		}
		if (tile != null) {
			tile.objects.Remove(this);
		}
		// The uid stays in changed after it leaves all, and that is how SerializeObjects writes it
		// as removed.
		if (changable) {
			changed.Add(uid);
		}
		all.Remove(uid);
		if (sync) {
			WorldSync.Remove(uid);
		}
	}

	public void Load() {
		if (model != null) {
			return;
		}
		// Models come from a pool keyed by id and go back to it in Unload; when the pool returns
		// null, the object is left without a model.
		model = Pool.Pop<ObjectModel>(id);
		if (model == null) {
			Debug.LogError("Couldn't load model for id " + id);
			return;
		}
		model.Load(this);
	}

	public void Unload() {
		if (model == null) {
			return;
		}
		model.Unload();
		Pool.Push(model);
		model = null;
	}

	public static void SetTransform(uint uid, Vector3 pos, Vector3 euler) {
		ObjectData data = Get (uid);
		if (data == null) {
			return;
		}
		// Transforms for objects without a loaded model are ignored.
		if (!data.model) {
			return;
		}
		data.Move (pos);
		data.Angles (euler);
	}

	public void Move(Vector3 position) {
		// Returning early on an unchanged position skips marking the object changed and
		// re-checking its tile.
		if (this.position == position) {
			return;
		}
		this.position = position;
		Change();
		UpdateTile();
	}

	/// <summary>
	/// Only stores the rotation and does not mark the object changed, so a rotation is saved only
	/// if the uid is in changed for another reason.
	/// </summary>
	public void Angles(Vector3 eulerAngles) {
		this.eulerAngles = eulerAngles;
	}

	/// <summary>
	/// Falls back to 1 when the prefab or its maximum health is missing.
	/// </summary>
	private float GetHealthMax(string id) {
		ObjectModel obj = Prefab.Get<ObjectModel>(id);
		if (obj == null) {
			Debug.LogError ("Object prefab is null: " + id+", tile: "+tile?.id);
		} else {
			if (obj.healthMax == null) {
				Debug.LogError ("Object health max not found: " + id+", tile: "+tile?.id);
			} else {
				return obj.healthMax.pure;
			}
		}
		return 1;
	}

	private void UpdateTile() {
		if (!changable) {
			return;
		}
		// The object goes to the tile closest to the index of its position.
		Index index = Tile.GetIndex(position);
		Tile checkTile = World.current.GetClosestTile(index);

        // When the object moves between tiles, it is taken out of the old tile's list before it is
        // added to the new one. If no tile is found, it sits in no list and its model is left as
        // it was.
        if (tile == null || tile != checkTile) {
			if (tile != null) {
				tile.objects.Remove(this);
			}
			tile = checkTile;
			if (tile == null) {
				Debug.Log("Object out of tile: " + id + ", position: " + position + ", index: " + index);
				return;
			}
			tile.objects.Add(this);
		}
		// Created and Unloaded tiles send the model back to the pool, and Loaded tiles take one;
		// any other state leaves the model as it is.
		if (tile.state == TileState.Created || tile.state == TileState.Unloaded) {
			Unload();
		}
		if (tile.state == TileState.Loaded) {
			Load();
		}
	}

	private void Change() {
		if (isChanged || !changable) {
			return;
		}
		changed.Add(uid);
	}

	private void UpdateHealthOnDeserialize() {
		if (model == null) {
			return;
		}
		model.UpdateHealthOnDeserialize(health);
	}

	public string DebugId {
		get { return GetDebugId(uid); }
	}

	/// <summary>
	/// Formats the result as id|uid|changed state, padding the uid to at least four digits: uid 7
	/// of a rock gives rock|0007|unchanged.
	/// </summary>
	public static string GetDebugId(uint uid) {
		ObjectData data = Get(uid);
		if (data == null) {
			return "null";
		}
		string uidStr = uid.ToString("D4");
		return data.id + '|' + uidStr + '|' + (data.isChanged ? "changed" : "unchanged");
	}

	/// <summary>
	/// Parses the id and uid, then tests that uid and every 10000th uid above it, up to the local
	/// Counter, returning the first object whose id matches. For 150 it checks 150, 10150, 20150
	/// and so on. A malformed string returns null through the catch.
	/// </summary>
	public static ObjectData GetByDebugId(string debugId) {
		try {
			string[] parts = debugId.Split('|');
			string id = parts[0];
			string uidStr = parts[1];
			uint uid = uint.Parse(uidStr);
			for (uint checkUid = uid; checkUid < Counter; checkUid += UIDS_PER_OWNER / 10000) {
				ObjectData data = Get(checkUid);
				if (data == null) {
					continue;
				}
				if (data.id != id) {
					continue;
				}
				return data;
			}
			return null;
		} catch {
			return null;
		}
	}



	public static IEnumerable<ObjectData> All {
		get {
			// Returns a copy, so callers can add or remove objects while iterating over it.
			List<ObjectData> l = new List<ObjectData>();
			foreach(ObjectData d in all.Values) {
				l.Add(d);
			}
			return l;
		}
	}
	public static IEnumerable<uint> Changed {
		// Unlike All, this returns the live set, which changes as objects are modified.
		get { return changed; }
	}

	/* uid */

	private static uint MyNetworkId {
		get {
			// Adding one keeps a valid local id out of block 0; when the incremented value equals
			// the invalid id's value, the block is 0.
			uint uid = Player.localId.Value;
			uid += 1;
			if (uid == NetworkInstanceId.Invalid.Value) {
				return 0;
			}
			return uid;
		}
	}

	private static uint CounterStart(uint networkId) {
		return networkId * UIDS_PER_OWNER + COUNTER_START;
	}

	/// <summary>
	/// Counter holds the next uid of this network id's block itself. Skips any uid that is already
	/// in use, for example one loaded from a save that the counter has not reached yet.
	/// </summary>
	private static uint MakeNewUid() {
		uint uid = Counter++;
		while (all.ContainsKey(uid)) {
			uid = Counter++;
		}
		return uid;
	}

	private static Dictionary<uint, uint> counters = new Dictionary<uint, uint>();
	/// <summary>
	/// Counters are stored per network id and created lazily at that id's block start, so a change
	/// of local id switches to a separate counter instead of resetting this one.
	/// </summary>
	public static uint Counter {
		get {
			if (!counters.ContainsKey(MyNetworkId))
				counters[MyNetworkId] = CounterStart(MyNetworkId);
			return counters[MyNetworkId];
		}
		private set {
			counters[MyNetworkId] = value;
		}
	}

	private uint CounterNetworkId() {
		// Block number of this uid: 200000150 / 100000000 gives 2.
		return uid / UIDS_PER_OWNER;
	}

	public static string CounterDebugInfo() {
		string info = "My network id: " + MyNetworkId + "\n";
		foreach (KeyValuePair<uint, uint> kvp in counters) {
			info += "[" + kvp.Key + "]: " + kvp.Value;
			if (kvp.Key == MyNetworkId) {
				info += " <<<";
			}
			info += "\n";
		}
		return info;
	}

	public static Dictionary<uint, string> GetAllSyncCheck(uint from, uint to) {
		// Maps each uid in the half-open range from..to to its id string.
		return all.Where(kvp => kvp.Key >= from && kvp.Key < to).Where(kvp => kvp.Value != null).ToDictionary(kvp => kvp.Key, kvp => kvp.Value.id);
	}

	public static int GetAllSyncCheckHash() {
		// XOR does not depend on order, so peers holding the same uids and id hashes get the same
		// sum whatever order their dictionaries enumerate in. Uids under 100 are left out.
		int sum = 0;
		if (all != null) {
			foreach (uint uid in all.Keys) {
				if (!all[uid].changable) {
					continue;
				}
				sum ^= uid.GetHashCode();
				sum ^= all[uid].idHash.GetHashCode();
			}
		}
		return sum;
	}

	public static ObjectData Get(uint uid) {
		// uint.MaxValue is treated as no object.
		if (uid == uint.MaxValue) {
			return null;
		}
		ObjectData data;
		if (!all.TryGetValue(uid, out data)) {
			return null;
		}
		return data;
	}

	public static bool Exists(uint uid) {
		ObjectData data = Get(uid);
		return data != null;
	}

	public static void ClearAll() {
		if (changed != null) {
			changed.Clear();
		}
		changed = new HashSet<uint>();
		if (all != null) {
			all.Clear();
		}
		all = new Dictionary<uint, ObjectData>();
		// Clearing the counters makes the next allocation restart at the block start; MakeNewUid
		// then skips any uid already in use.
		counters.Clear();
	}

	/// <summary>
	/// The static Remove and Hide act only locally, passing sync false.
	/// </summary>
	public static void Remove(uint uid) {
		ObjectData data = Get(uid);
		if (data == null) {
			return;
		}
		data.Remove(false);
	}

	public static void Hide(uint uid) {
		ObjectData data = Get(uid);
		if (data == null) {
			return;
		}
		data.Hide(false);
	}

	private static void UpdateCounterToInclude(ObjectData data) {
		uint nid = data.CounterNetworkId();
		// Only uids in this peer's block move the counter, and only upward: loading 200000150
		// under network id 2 sets it to 200000151.
		if (MyNetworkId == nid && Counter <= data.uid) {
			Counter = data.uid + 1;
		}
	}

	/* Serialize */

	public static IEnumerator SerializeObjects(BinaryWriter writer, int perFrame, Action<Exception> exceptionHandler) {
		// Layout: the number of changed uids, then for each uid the uid, a removed flag and, when
		// the object is present, the full Serialize record, which repeats the uid.
		writer.Write(changed.Count);
		int counter = 0;
		// Iterates a copy of changed because the coroutine yields between entries, and the set can
		// change in the meantime.
		foreach (uint uid in System.Linq.Enumerable.ToList(changed)) {
			try {

				writer.Write(uid);
				bool removed = !all.ContainsKey(uid);
				writer.Write(removed);
				if (removed) {
					continue;
				}
				ObjectData data = all[uid];
				data.Serialize(writer);
				counter++;
			} catch(Exception ex) {
				// The exception goes to the handler, and the loop moves on to the next uid.
				exceptionHandler.Invoke(ex);
			}
			// counter counts only written objects, so it yields after every perFrame written
			// objects, and also on each entry while counter is still 0.
			if (counter % perFrame == 0)
				yield return null;
		}
	}

	public void Serialize(BinaryWriter writer) {
		writer.Write(uid);
		writer.Write(idHash);
		writer.Write(health);
		writer.Write(param);
		writer.Write(position.x);
		writer.Write(position.y);
		writer.Write(position.z);
		writer.Write(eulerAngles.x);
		writer.Write(eulerAngles.y);
		writer.Write(eulerAngles.z);
		writer.Write(isShared);
		writer.Write((byte)owner);
	}

	/* Deserialize */

	public static IEnumerator DeserializeObjects(BinaryReader reader,int perFrame,bool regenWorld,Save.FormatVersion version) {
		Debug.Log("Deserializing objects");

		// From v0_8_6 each entry starts with a uid and a removed flag; older saves keep the
		// removed flag inside the record. A removed entry deletes any current object with that
		// uid, and nothing more is read for it.
		int count = reader.ReadInt32();
		Debug.Log("Object count: "+count);
		for (int i = 0; i < count; i++) {
			if (version >= Save.FormatVersion.v0_8_6) {
				uint d = reader.ReadUInt32();
				if (UidChangable(d)) {
					changed.Add(d);
				}
				bool c = reader.ReadBoolean();
				if (c) {
					Debug.Log("Found removed uid: "+d);
					Remove(d);
					continue;
				}
			}
			bool removed;
			ObjectData data = Deserialize(reader, version, out removed);
			// When the world is regenerated, only objects whose prefab is kept on regen are put
			// back; the rest are read and then dropped.
			bool shouldRestore = !regenWorld || Prefab.SaveItemOnWorldRegen(data.id);
			if (!removed && shouldRestore) {
				data.RestoreDeserialized();
			}
			// Yields after the first entry and then every perFrame entries.
			if ((i % perFrame) == 0)
				yield return null;
		}
		Debug.Log("Objects deserialized");
	}
	public static ObjectData Deserialize(BinaryReader reader, Save.FormatVersion version, out bool removed) {
		uint loadedUid = reader.ReadUInt32();
		int idHash = reader.ReadInt32();
		// Reuses the registered object with the loaded uid, or builds a bare one outside the
		// registry, which RestoreDeserialized adds later.
		ObjectData data = Get(loadedUid);
		if (data == null) {
			data = new ObjectData(loadedUid);
		}
		data.Deserialize(idHash,reader,version,out removed);
		return data;
	}

	public void RestoreDeserialized() {
		// Overwrites any registry entry for the uid and marks it changed so it is saved again. It
		// then places the object on a tile, which loads the model on a loaded tile, before passing
		// the health to that model.
		all[uid] = this;
		if (changable) {
			changed.Add(uid);
		}
		UpdateTile();
		UpdateHealthOnDeserialize();
		UpdateCounterToInclude(this);
	}

	private void Deserialize(int idHash,BinaryReader reader,Save.FormatVersion version,out bool removed) {
		removed = false;
		this.idHash = idHash;
		// Saves older than v0_8_6 carry the removed flag here and have no owner byte.
		if (version < Save.FormatVersion.v0_8_6) {
			removed = reader.ReadBoolean();
		}
		// Setting health and param through their properties marks the uid changed.
		health = reader.ReadSingle();
		param = reader.ReadInt32();
		// Position is assigned directly, so the tile is only updated when RestoreDeserialized
		// runs.
		position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		eulerAngles = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		isShared = reader.ReadBoolean();
		if (version >= Save.FormatVersion.v0_8_6) {
			owner = (PlayerCharacter)reader.ReadByte();
		}
		// A removal read from an old save calls Remove with sync on.
		if (removed) {
			Remove();
		}
		Debug.Log("Deserialized object: " + id + " uid: " + uid + " H: " + health + " P: " + param + " POS: " + position + " ROT: " + eulerAngles + (removed ? " REMOVED" : string.Empty));
	}

}
