using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One slot of an InventoryUI: shows the item in inventory slot SlotID. A click selects it; a drag
/// drops its stack on another inventory slot (InventoryUI.Move) or on an equipment slot, and
/// items dragged from the equipment land here through SetItem.
/// </summary>
public class InventoryItem : BaseUI_Slot, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text amount;
    [SerializeField]
    private GameObject selectedFrame;

    private InventoryUI owner;
    private PopUpController popUp;
    private bool dragging;

    public string ItemId { get; private set; } = string.Empty;
    public int SlotID { get; private set; }
    public bool Selected { get; private set; }

    private Inventory Inventory
    {
        get { return owner.GetInventory(); }
    }

    public void Init(InventoryUI owner, int slotId)
    {
        this.owner = owner;
        SlotID = slotId;
        popUp = GetComponent<PopUpController>();
    }

    public void Refresh()
    {
        Item item = Inventory.slots[SlotID];
        string id = item != null ? item.id : string.Empty;
        if (id != ItemId)
        {
            // Closes a tooltip still showing the item that left this slot.
            GUICanvasSoul.Instance.PopUpCheckIfItemChange(ItemId);
            ItemId = id;
        }

        icon.enabled = item != null;
        icon.sprite = item != null ? Item.Icon(item.id) : null;
        amount.text = item != null && item.count > 1 ? item.count.ToString() : string.Empty;
        if (popUp != null)
        {
            popUp.enabled = item != null;
        }
    }

    public void SetSelected(bool selected)
    {
        Selected = selected;
        selectedFrame.SetActive(selected);
    }

    public override int GetSlotId()
    {
        return SlotID;
    }

    public override string GetItemId()
    {
        return ItemId;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        owner.SlotSelected(!Selected, this, true);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (ItemId.Length == 0)
        {
            return;
        }
        dragging = true;
        GUICanvasSoul.Instance.InDrag = true;
        Player.local.control.setCanAttack("Drag", false);
        // The icon follows the pointer and lets the slot under it take the drop.
        icon.raycastTarget = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragging)
        {
            icon.transform.position = eventData.position;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging)
        {
            return;
        }
        dragging = false;
        GUICanvasSoul.Instance.InDrag = false;
        Player.local.control.setCanAttack("Drag", true);
        icon.raycastTarget = true;
        icon.transform.localPosition = Vector3.zero;

        BaseUI_Slot target = eventData.pointerEnter != null ? eventData.pointerEnter.GetComponentInParent<BaseUI_Slot>() : null;
        if (target == null || target == this)
        {
            return;
        }

        InventoryItem other = target as InventoryItem;
        if (other != null)
        {
            InventoryUI.Move(Inventory, SlotID, other.Inventory, other.SlotID);
        }
        else
        {
            GiveTo(target);
        }
    }

    /// <summary>
    /// Hands the stack to another kind of slot (equipment); what it hands back returns here, or
    /// anywhere in this inventory, or to the ground when the inventory is full.
    /// </summary>
    private void GiveTo(BaseUI_Slot target)
    {
        Stack stack = new Stack();
        stack.Push(Inventory.Pop(SlotID, Inventory.slots[SlotID].count));
        stack = target.SetItem(stack);
        while (stack.Count > 0)
        {
            Item back = (Item)stack.Pop();
            if (!Inventory.Put(back, SlotID))
            {
                back.count = Inventory.Add(back);
                if (back.count > 0)
                {
                    Player.local.Drop(back);
                }
            }
        }
    }

    /// <summary>
    /// Takes an item dragged from an equipment slot. An empty slot or a stack of the same item
    /// takes it; an item of the same type is swapped out and handed back to be equipped; anything
    /// else refuses, and the whole stack is handed back.
    /// </summary>
    public override Stack SetItem(Stack itemObjectStack)
    {
        Item incoming = (Item)itemObjectStack.Peek();
        Item current = Inventory.slots[SlotID];
        if (current == null || current.id == incoming.id)
        {
            if (Inventory.Put(incoming, SlotID))
            {
                itemObjectStack.Pop();
            }
        }
        else if (current.type == incoming.type)
        {
            itemObjectStack.Pop();
            itemObjectStack.Push(Inventory.Pop(SlotID, current.count));
            Inventory.Put(incoming, SlotID);
        }
        return itemObjectStack;
    }
}
