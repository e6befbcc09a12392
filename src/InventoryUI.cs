using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows an Inventory as a row of InventoryItem slots, one per inventory slot, kept in step with
/// the inventory's changes and size. Items are moved between slots, also of two inventory views,
/// by dragging (see InventoryItem).
/// </summary>
public class InventoryUI : MonoBehaviour
{
    [SerializeField]
    private InventoryItem slotPrefab;
    [SerializeField]
    private RectTransform slotsParent;

    public List<InventoryItem> slotList = new List<InventoryItem>();

    private Inventory inventory;

    public Inventory GetInventory()
    {
        return inventory;
    }

    public void Init(Inventory inventory)
    {
        if (this.inventory != null)
        {
            this.inventory.onChange -= InventoryChanged;
        }
        this.inventory = inventory;
        inventory.onChange += InventoryChanged;
        UpdateSlots();
    }

    /// <summary>
    /// Adds or removes slot views to match the inventory size, then redraws them all.
    /// </summary>
    public void UpdateSlots()
    {
        while (slotList.Count > inventory.size)
        {
            Destroy(slotList[slotList.Count - 1].gameObject);
            slotList.RemoveAt(slotList.Count - 1);
        }
        while (slotList.Count < inventory.size)
        {
            InventoryItem slot = Instantiate(slotPrefab, SlotParent(slotList.Count), false);
            slot.Init(this, slotList.Count);
            slotList.Add(slot);
        }
        foreach (InventoryItem slot in slotList)
        {
            slot.Refresh();
        }
    }

    protected virtual Transform SlotParent(int index)
    {
        return slotsParent;
    }

    /// <summary>
    /// The size of an inventory changes without an event (a bigger backpack, a shelter upgrade).
    /// </summary>
    private void Update()
    {
        if (inventory != null && slotList.Count != inventory.size)
        {
            UpdateSlots();
        }
    }

    private void InventoryChanged(int slot)
    {
        if (slot < slotList.Count)
        {
            slotList[slot].Refresh();
        }
    }

    private void OnDestroy()
    {
        if (inventory != null)
        {
            inventory.onChange -= InventoryChanged;
        }
    }

    /// <summary>
    /// Marks one slot as selected, or none. For the player's inventory the selected slot is the
    /// active one, whose item is used or placed.
    /// </summary>
    public void SlotSelected(bool selected, InventoryItem slot, bool playSound)
    {
        if (playSound)
        {
            BackgroundSound.instance.PlaySound("MouseClick");
        }

        foreach (InventoryItem s in slotList)
        {
            s.SetSelected(selected && s == slot);
        }

        PlayerInventory playerInventory = inventory as PlayerInventory;
        if (playerInventory != null)
        {
            playerInventory.activeSlot = selected ? slot.SlotID : -1;
        }
    }

    /// <summary>
    /// Moves the stack in one slot to another slot, possibly of another inventory: into an empty
    /// slot, onto a stack of the same item as far as it has room, or swapping two different items.
    /// </summary>
    public static void Move(Inventory from, int fromSlot, Inventory to, int toSlot)
    {
        Item moving = from.slots[fromSlot];
        Item target = to.slots[toSlot];
        if (moving == null || (from == to && fromSlot == toSlot))
        {
            return;
        }

        if (target == null)
        {
            to.Put(from.Pop(fromSlot, moving.count), toSlot);
        }
        else if (target.id == moving.id)
        {
            int count = Mathf.Min(moving.count, target.max - target.count);
            if (count > 0)
            {
                to.Put(from.Pop(fromSlot, count), toSlot);
            }
        }
        else
        {
            from.Pop(fromSlot, moving.count);
            to.Pop(toSlot, target.count);
            to.Put(moving, toSlot);
            from.Put(target, fromSlot);
        }
    }
}
