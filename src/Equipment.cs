using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// What the player wears and holds: one item per equipment type (Helm to Tool) and two weapon
/// slots, of which the current one is in hand. Equipping an item adds the effect with the item's
/// id, so its stats follow it; unequipping finishes the effect. Only the weapon in hand has its
/// effect on.
/// </summary>
public class Equipment : MonoBehaviour
{
    public Transform armRight;
    public Transform palmRight;
    public Transform palmLeft;

    public event Action<int> ItemUnequipEvent;
    public event Action<string> ItemEquippedEvent;

    private Dictionary<ItemType, Item> items = new Dictionary<ItemType, Item>();
    private Item[] weapons = new Item[2];
    private WeaponSlotType currentWeapon = WeaponSlotType.First;
    private Dictionary<ItemType, GameObject> wears = new Dictionary<ItemType, GameObject>();
    private GameObject backpack;
    private ItemModel weaponModel;

    private Player m_Player;
    private Player player
    {
        get { return m_Player ?? (m_Player = GetComponent<Player>()); }
    }

    public Item EquipedWeapon
    {
        get { return weapons[(int)currentWeapon]; }
    }

    /// <summary>
    /// Data of the weapon in hand; the bare hand without a weapon or without weapon data.
    /// </summary>
    public Weapon WeaponData
    {
        get
        {
            Item weapon = EquipedWeapon;
            return weapon != null && Weapon.Has(weapon.id) ? Weapon.Info(weapon.id) : Weapon.hand;
        }
    }

    public ItemModel WeaponItemModel
    {
        get { return weaponModel; }
    }

    public Transform WeaponTransfrom
    {
        get { return weaponModel != null ? weaponModel.transform : palmRight; }
    }

    /// <summary>
    /// A character model may mark its palms with an EquipmentHelper instead of named bones.
    /// </summary>
    protected virtual void Awake()
    {
        var helper = GetComponentInChildren<EquipmentHelper>();
        if (helper != null)
        {
            if (palmRight == null && helper.Palm1 != null)
                palmRight = helper.Palm1.transform;
            if (palmLeft == null && helper.Palm2 != null)
                palmLeft = helper.Palm2.transform;
            helper.DestroyHelper();
        }
    }

    public Item GetItem(ItemType type)
    {
        if (type == ItemType.Weapon)
        {
            return EquipedWeapon;
        }
        Item item;
        items.TryGetValue(type, out item);
        return item;
    }

    /// <summary>
    /// A weapon also fits when the slot in hand is taken but the other weapon slot is free.
    /// </summary>
    public bool CanEquip(Item item)
    {
        if (item == null || item.eqSlot == -1)
        {
            return false;
        }
        return GetItem(item.type) == null
            || (item.type == ItemType.Weapon && weapons[(int)currentWeapon.Other()] == null);
    }

    public void EquipItem(Item item)
    {
        Equip(item, true);
    }

    /// <summary>
    /// Shows another player's equipment, whose stats are synchronised on their own.
    /// </summary>
    public void EquipItemWithoutEffects(string id)
    {
        Equip(new Item(id), false);
    }

    /// <summary>
    /// Equips the first stack with this id from the inventory, if its slot is free.
    /// </summary>
    public void TryEquipItemWithId(string id)
    {
        var inventory = player.inventory;
        int slot = inventory.slots.FindIndex(i => i != null && i.id == id);
        if (slot < 0 || !CanEquip(inventory.slots[slot]))
        {
            return;
        }
        EquipItem(inventory.Pop(slot, inventory.slots[slot].count));
    }

    /// <summary>
    /// Puts the item into its slot; a weapon goes to the hand, or to the other weapon slot when the
    /// hand is taken. An item already in the slot is replaced and lost, so callers pop it first.
    /// </summary>
    private void Equip(Item item, bool withEffects)
    {
        if (item == null || item.eqSlot == -1)
        {
            return;
        }
        if (item.type == ItemType.Weapon)
        {
            if (EquipedWeapon != null && weapons[(int)currentWeapon.Other()] == null)
            {
                weapons[(int)currentWeapon.Other()] = item;
                return;
            }
            RemoveEffects(EquipedWeapon);
            weapons[(int)currentWeapon] = item;
            ShowWeapon();
        }
        else
        {
            RemoveEffects(GetItem(item.type));
            items[item.type] = item;
            ShowWear(item);
        }
        if (withEffects)
        {
            AddEffects(item);
        }
        if (ItemEquippedEvent != null)
        {
            ItemEquippedEvent(item.id);
        }
    }

    /// <summary>
    /// Takes the item out of its slot (for weapons, the one in hand); null when the slot is empty.
    /// </summary>
    public Item Pop(ItemType type)
    {
        Item item = GetItem(type);
        if (item == null)
        {
            return null;
        }
        RemoveEffects(item);
        if (type == ItemType.Weapon)
        {
            weapons[(int)currentWeapon] = null;
            ShowWeapon();
        }
        else
        {
            items.Remove(type);
            HideWear(type);
        }
        if (ItemUnequipEvent != null)
        {
            ItemUnequipEvent((int)type);
        }
        return item;
    }

    public void itemUnequip(int type)
    {
        Pop((ItemType)type);
    }

    public void itemEquiped(string id)
    {
        EquipItem(new Item(id));
    }

    /// <summary>
    /// Puts the other weapon slot in hand.
    /// </summary>
    public void SwitchWeapon()
    {
        Item previous = EquipedWeapon;
        RemoveEffects(previous);
        currentWeapon = currentWeapon.Other();
        ShowWeapon();
        AddEffects(EquipedWeapon);
        if (previous != null && ItemUnequipEvent != null)
        {
            ItemUnequipEvent((int)ItemType.Weapon);
        }
        if (EquipedWeapon != null && ItemEquippedEvent != null)
        {
            ItemEquippedEvent(EquipedWeapon.id);
        }
    }

    public IEnumerable<Item> GetAllItems()
    {
        var all = new List<Item>(items.Values);
        foreach (var weapon in weapons)
        {
            if (weapon != null)
            {
                all.Add(weapon);
            }
        }
        return all;
    }

    public IEnumerable<Item> PopAllItems()
    {
        var all = new List<Item>();
        foreach (var type in new List<ItemType>(items.Keys))
        {
            all.Add(Pop(type));
        }
        for (int i = 0; i < weapons.Length; i++)
        {
            if (EquipedWeapon != null)
            {
                all.Add(Pop(ItemType.Weapon));
            }
            currentWeapon = currentWeapon.Other();
        }
        return all;
    }

    public void SetWeaponShown(bool shown)
    {
        if (weaponModel != null)
        {
            weaponModel.gameObject.SetActive(shown);
        }
    }

    private void AddEffects(Item item)
    {
        if (item != null && Effect.Has(item.effectId))
        {
            player.AddEffect(item.effectId);
        }
    }

    private void RemoveEffects(Item item)
    {
        if (item != null && Effect.Has(item.effectId))
        {
            player.FinishEffect(item.effectId);
        }
    }

    /// <summary>
    /// Replaces the model in hand with the current weapon's item model, held in the palm its data
    /// names, and tells the animator which hit and run animations to use.
    /// </summary>
    private void ShowWeapon()
    {
        var helper = player.AnimatorRef != null ? player.AnimatorRef.GetComponent<AnimationHealper>() : null;
        if (weaponModel != null)
        {
            if (helper != null)
            {
                helper.UnequipWeapon();
            }
            Destroy(weaponModel.gameObject);
            weaponModel = null;
        }

        Weapon data = WeaponData;
        Item weapon = EquipedWeapon;
        ItemModel prefab = weapon != null ? Item.ModelPrefab(weapon.id) : null;
        Transform palm = data.place == WeaponPlace.Left ? palmLeft : palmRight;
        if (prefab != null && palm != null)
        {
            weaponModel = Instantiate(prefab, palm, false);
            weaponModel.transform.localPosition = Vector3.zero;
            weaponModel.transform.localRotation = Quaternion.identity;
            var body = weaponModel.GetComponent<Rigidbody>();
            if (body != null)
            {
                body.isKinematic = true;
            }
            var usable = weaponModel.GetComponent<ItemUsable>();
            if (usable != null)
            {
                usable.enabled = false;
            }
            if (helper != null && weaponModel.GetComponent<Collider>() != null)
            {
                helper.EquipNewWeapon(weaponModel.gameObject);
            }
        }

        if (player.control != null)
        {
            player.control.ItemEquiped(data.hitAnimation, data.runAnimation);
        }
    }

    /// <summary>
    /// Dresses the character's own model of the item, if there is one, onto its bones. Armor also
    /// brings its backpack and decides whether the bare arm shows.
    /// </summary>
    private void ShowWear(Item item)
    {
        HideWear(item.type);
        GameObject model = Resources.Load<GameObject>(item.Mesh(player));
        if (model != null)
        {
            new SwitchEquipment(model, transform, item.type).AddEquipment(OnWearAdded);
        }
        if (item.type == ItemType.Armor)
        {
            var armors = ArmorSystem.GetInstance();
            if (armRight != null)
            {
                armRight.gameObject.SetActive(armors.IsArmOn(item.id));
            }
            GameObject backpackModel = Resources.Load<GameObject>(ArmorSystem.meshPath + armors.GetBackpackID(item.id));
            if (backpackModel != null)
            {
                new SwitchEquipment(backpackModel, transform, ItemType.Backpack).AddEquipment(OnWearAdded);
            }
        }
    }

    private void OnWearAdded(ItemType type, GameObject container)
    {
        if (type == ItemType.Backpack)
            backpack = container;
        else
            wears[type] = container;
    }

    private void HideWear(ItemType type)
    {
        GameObject wear;
        if (wears.TryGetValue(type, out wear))
        {
            Destroy(wear);
            wears.Remove(type);
        }
        if (type == ItemType.Armor)
        {
            if (backpack != null)
            {
                Destroy(backpack);
                backpack = null;
            }
            if (armRight != null)
            {
                armRight.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Layout: Int32 weapon slot in hand, then per slot from Helm to Tool and per weapon slot a
    /// bool and, if true, the item.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        writer.Write((int)currentWeapon);
        for (var type = ItemType.Helm; type < ItemType.Backpack; type++)
        {
            if (type != ItemType.Weapon)
            {
                WriteItem(writer, GetItem(type));
            }
        }
        foreach (var weapon in weapons)
        {
            WriteItem(writer, weapon);
        }
    }

    /// <summary>
    /// Replaces the whole equipment with the stored one; the previous items are dropped.
    /// </summary>
    public void Deserialize(BinaryReader reader, Save.FormatVersion formatVersion)
    {
        PopAllItems();
        currentWeapon = (WeaponSlotType)reader.ReadInt32();
        for (var type = ItemType.Helm; type < ItemType.Backpack; type++)
        {
            if (type != ItemType.Weapon)
            {
                EquipItem(ReadItem(reader));
            }
        }
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i] = ReadItem(reader);
        }
        ShowWeapon();
        AddEffects(EquipedWeapon);
        if (EquipedWeapon != null && ItemEquippedEvent != null)
        {
            ItemEquippedEvent(EquipedWeapon.id);
        }
    }

    private static void WriteItem(BinaryWriter writer, Item item)
    {
        writer.Write(item != null);
        if (item != null)
        {
            item.Serialize(writer);
        }
    }

    private static Item ReadItem(BinaryReader reader)
    {
        return reader.ReadBoolean() ? new Item(reader) : null;
    }
}
