/*
 * Inventory item made of an id, a count and a health value, with its type, limits and other traits
 * read from the item model prefab found by id. The id list is cached statically and shared by the
 * constructor and Exist. Changing health fires onChange. Serialize and Deserialize write and read
 * id, count and health in that order, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class Item
{
    private static string meshPath = "Prefabs/Items/";
    private static List<string> ids;

    public delegate void Delegate(Item item);
    public Delegate onChange;

    public string id;
    public ObscuredInt count;

    private const string WoodId = "Wood";
    private const string StoneId = "Stone";
    private const string LeatherId = "Leather";
    private const string IronId = "Iron";
    private const string SteelId = "Steel";

    private ObscuredFloat _health;

	private ItemModel prefab;

	public Item(string id, int count = 1)
	{
		if (ids == null) ids = Prefab.GetIds("Items");
		
		// An unknown id is logged, but construction still continues.
		if (!ids.Contains(id))
            Debug.LogError("Item not found: " + id);
		
		this.id = id;
		this.count = count;

        prefab = ModelPrefab(id);
        // Health starts at the prefab's maximum; onChange is still null here, so nothing fires.
        health = healthMax;
    }

    public Item(BinaryReader reader)
    {
        Deserialize(reader);
    }

    /// <summary>
    /// Assigning health, including from Deserialize, invokes onChange with this item when a handler
    /// is attached.
    /// </summary>
    public ObscuredFloat health
    {
        set
        {
            _health = value;
            if (onChange != null) onChange.Invoke(this);
        }
        get { return _health; }
    }

    public ItemType type
    {
		get { return prefab.type; }
    }

    public bool fireuse
    {
        get { return prefab.fireuse; }
    }

    public float healthMax
    {
		get { return (float)prefab.healthMax.pure; }
    }

    public int eqSlot // get eqSlot - номер слота для вещи в инвентаре
    {
        get
        {
            // Maps the equipment types Helm up to but not including Backpack onto slot indices
            // starting at 0, in EquipmentItem.SlotType order; other types return -1.
            return type >= ItemType.Helm && type < ItemType.Backpack 
				? (int)type - (int)ItemType.Helm 
                : -1;
        }
    }

    public string effectId
    {
        get { return id; }
    }

    public string hitEffectId
    {
        get { return id + "Hit"; }
    }

    public int dropCount
    {
        get { return prefab.dropCount; }
    }

    int GetMaxExtraStat()
    {
        var stat = StatType.WoodStore;

        // Only these five resource ids get a bonus; any other id adds 0.
        switch(id)
        {
            case WoodId:
                stat = StatType.WoodStore;
                break;
            case StoneId:
                stat = StatType.StoneStore;
                break;
            case LeatherId:
                stat = StatType.LeatherStore;
                break;
            case IronId:
                stat = StatType.IronStore;
                break;
            case SteelId:
                stat = StatType.SteelStore;
                break;
            default:
                return 0;
        }

        return Mathf.RoundToInt(Player.local.Get(stat).value);
    }

    public int max
    {
		get 
        { 
            // Resource capacity grows with the local player's store stat: Wood with a prefab max
            // of 50 and a WoodStore of 20.4 gives 50 + 20 = 70.
            return prefab.max + GetMaxExtraStat();
        }
    }

    public string Mesh(ObjectModel obj)
    {
        // For a Helm item this yields Prefabs/Items/Helm/ followed by the item id and the model's
        // id.
        return meshPath + type + "/" + id + obj.id;
    }

    public static bool Exist(string id)
    {
        if (ids == null) ids = Prefab.GetIds("Items");
        return ids.Contains(id);
    }

    public static ItemModel ModelPrefab(string id)
    {
        return Prefab.Get<ItemModel>(id);
    }

    public static Sprite Icon(string id)
    {
		return ModelPrefab(id).icon;
    }

    public static string Title(string id)
    {
        // Looks up the localization key Item:<id> and uppercases the result; Desc appends _Desc to
        // the key.
        return ("Item:" + id).T().ToUpper();
    }

    public static string Desc(string id)
    {
        string desc = ("Item:" + id + "_Desc").T();

        return desc.ToUpper();
    }

    void Deserialize(BinaryReader reader)
    {
        id = reader.ReadString();
        count = reader.ReadInt32();
        // Read order mirrors Serialize: string id, 32-bit count, single-precision health.
        health = reader.ReadSingle();

        prefab = ModelPrefab(id);

        Debug.Log("Item id: " + id);
        Debug.Log("Item count: " + count);
        Debug.Log("Item health: " + health);
    }

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(id);
        writer.Write(count);
        writer.Write(health);
    }
}
