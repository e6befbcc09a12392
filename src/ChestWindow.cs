/*
 * Keeps each chest's contents in a static table keyed by building uid, writes that table to a
 * binary stream and reads it back, and moves it in and out of the building's inventory. Open
 * copies the stored items into the inventory slots, or empties the inventory when the chest has no
 * entry. Close copies the slots back into the table and passes them to WorldSync. The table is
 * null until ClearAll or Deserialize assigns it.
 */
using System.Collections.Generic;
using System.IO;

public class ChestWindow : BuildingWindow
{	
	public static Dictionary<uint, ChestItem[]> chests;
	/// <summary>
	/// Per chest the layout is the uid, the item count, then for each item an emptiness flag
	/// followed by idHash, count and health only when it is not empty. Deserialize reads the same
	/// order.
	/// </summary>
	public static void Serialize (BinaryWriter writer)
	{
		writer.Write (chests.Count);
		foreach (var pair in chests) {
			writer.Write (pair.Key);
			var c = pair.Value;
			writer.Write (c.Length);
			foreach (var it in c) {
				writer.Write (it.isEmpty);
				if (!it.isEmpty) {
					writer.Write (it.idHash);
					writer.Write (it.count);
					writer.Write (it.health);
				}
			}
		}
	}
	public static void Deserialize (BinaryReader reader)
	{
		UnityEngine.Debug.Log ("Deserializing chest window");
		ClearAll ();
		var count = reader.ReadInt32 ();
		UnityEngine.Debug.Log ("Chests count: " + count);
		for (int i = 0; i < count; i++) {
			var uid = reader.ReadUInt32 ();
			var number = reader.ReadInt32 ();
			var items = new List<ChestItem> ();
			UnityEngine.Debug.Log ("Chest UID: " + uid + " ITEMS: " + number);
			for (int j = 0; j < number; j++) {
				bool empty = reader.ReadBoolean ();
				var item = new ChestItem ();
				// An empty entry reads nothing more and stays a default ChestItem.
				if (!empty) {
					item.idHash = reader.ReadInt32 ();
					item.count = reader.ReadInt32 ();
					item.health = reader.ReadSingle ();
				}
				UnityEngine.Debug.Log (item);
				items.Add (item);

			}
			// Assigning by key means that a uid repeated in the stream keeps its last array.
			chests [uid] = items.ToArray ();
		}
		UnityEngine.Debug.Log ("Chest window deserialized");
	}

	protected override void Open ()
	{
		base.Open ();
		BackgroundSound.instance.PlaySound ("ChestOpen");

		if (chests.ContainsKey (building.uid)) {
			var items = chests [building.uid];
			// Item i goes to slot i, because UpdateItems stores one entry per slot in slot order.
			for (int i = 0; i < items.Length; i++) {
				if (!items [i].isEmpty) {
					var it = new Item (items [i].id, items [i].count);
					it.health = items [i].health;
					building.inventory.slots [i] = it;
				} else {
					building.inventory.slots [i] = null;
				}
			}

		} else {
			building.inventory.PopAll (null);
		}
		var ui = GetComponentInChildren<BuildingInventoryUI> ();
		ui.Init (building.inventory);
	}

	public override void Close (string id)
	{
		if (id == ID) {
			// The slots are only copied back while the window is active.
			if (gameObject.activeSelf) {
				UpdateItems ();
			}
			base.Close (id);
		}
	}

	private void UpdateItems ()
	{
		List<ChestItem> items = new List<ChestItem> ();
		foreach (Item it in building.inventory.slots) {

			ChestItem item = new ChestItem ();
			if (it != null) {
				item.id = it.id;
				item.count = it.count;
				item.health = it.health;
			}
			items.Add (item);
		}
		chests [building.uid] = items.ToArray ();
		WorldSync.SetItems (building.uid, chests [building.uid]);
	}
	public static void SetItems (uint uid, ChestItem[] items)
	{
		chests [uid] = items;
	}
	public static void ClearAll ()
	{
		chests = new Dictionary<uint, ChestItem[]> ();
	}
}
