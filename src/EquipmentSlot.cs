/*
 * Equipment slot UI: it takes a stack of dragged items, checks that they match the slot's item
 * type, and then either merges them into the equipped item or swaps them with what is equipped. It
 * returns the stack the caller should keep. SetItem chooses between AddingToSlots and
 * ReplaceSlots, and both end in Equipt, which writes to the shared PlayerEquipment and redraws the
 * EquipmentItem on the slot's first child. Arrows are special: their count is tracked and shown,
 * and arrows with the same id stack up to the item's max. The PlayerEquipment reference is cached
 * in Start, so drops can only be handled after Start has run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class EquipmentSlot : BaseUI_Slot, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Index 0 is the normal background and index 1 the highlighted one; the hover handlers and
    /// EquipmentWindow.HighlightCurrentType both depend on this order.
    /// </summary>
    public Sprite[] BGSprite;
    public Image thisImage;

    private PlayerEquipment playerEquipment = null;

    private void Start()
    {
        playerEquipment = (PlayerEquipment)GUICanvasSoul.Instance.player.equipment;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover highlighting is skipped while a drag is in progress, so the sprite stays as it was
        // set during the drag.
        if (!GUICanvasSoul.Instance.InDrag) thisImage.sprite = BGSprite[1];
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!GUICanvasSoul.Instance.InDrag) thisImage.sprite = BGSprite[0];
    }

    /// <summary>
    /// Returns the stack the caller keeps: the unchanged input on a type mismatch, leftover arrows
    /// after a merge, or the items taken off the slot after a replace. The top item is peeked, so
    /// the stack must not be empty.
    /// </summary>
    public override Stack SetItem(Stack itemObjectStack)
    {
        // Stop if it's wrong type
        if ((itemObjectStack.Peek() as Item).type != CurrentItemType)
            return itemObjectStack;

        // Is slot free or fill this stack?
        Item item = playerEquipment.GetItem(CurrentItemType);
        // Merge path: the slot is empty, or the equipped item and the incoming item are arrows
        // with the same id; any other occupied slot is replaced.
        if (item == null || (item.type == ItemType.Arrow && item.id == (itemObjectStack.Peek() as Item).id))
        {
            itemObjectStack = AddingToSlots(itemObjectStack);
        }
        else
        {
            itemObjectStack = ReplaceSlots(itemObjectStack);
        }

        return itemObjectStack;
    }

    Stack AddingToSlots(Stack itemObjectStack)
    {
        // Arrows handle
        if (CurrentItemType != ItemType.Arrow)
        {
            while (itemObjectStack.Count > 0)
            {
                Item item = itemObjectStack.Pop() as Item;
                Equipt(item);
            }
        }
        else if (playerEquipment.GetItem(CurrentItemType) != null)
        {
            // Adds each popped item's count to the equipped arrows; the first item that would go
            // past max is pushed back and ends the loop. Example: 90 equipped, max 100, items of 5
            // each: two fit (95, then 100), and the third would make 105, so it is returned.
            while (itemObjectStack.Count > 0)
            {
                Item item = itemObjectStack.Pop() as Item;

                if (EquipmentPut(item))
                {
                    continue;
                }
                else
                {
                    itemObjectStack.Push(item);
                    break;
                }
            }

            // Refresh count text
            EquipmentItem equipItem = this.transform.GetChild(0).gameObject.GetComponent<EquipmentItem>();
            equipItem.SetAmount((int)playerEquipment.GetItem(CurrentItemType).count);
        }
        else EquiptArrows(itemObjectStack);

        return itemObjectStack;
    }

    /// <summary>
    /// Returns false without changing anything when the sum would exceed the incoming item's max;
    /// reaching max exactly is allowed.
    /// </summary>
    bool EquipmentPut(Item item)
    {
        // Stop if count is maximum
        if ((playerEquipment.GetItem(CurrentItemType).count + item.count) > item.max)
            return false;

        Item equipItem = playerEquipment.GetItem(CurrentItemType);
        equipItem.count += item.count;
        return true;
    }

    Stack ReplaceSlots(Stack itemObjectStack)
    {
        // Release slot
        Stack releasedStack = new Stack();
        // Moves every equipped item of this type into releasedStack until Pop returns null, which
        // frees the slot before the new items are equipped.
        while (true)
        {
            Item item = playerEquipment.Pop(CurrentItemType);
            if (item == null)
                break;
            releasedStack.Push(item);
        }

        // Set slot
        if (CurrentItemType != ItemType.Arrow)
        {
            while (itemObjectStack.Count > 0)
            {
                Item item = itemObjectStack.Pop() as Item;
                Equipt(item);
            }
        }
        else EquiptArrows(itemObjectStack);

        // The old items go back to the caller instead of the incoming stack, which has been fully
        // used up by this point.
        return releasedStack;
    }

    void Equipt(Item sendedItemObject)
    {
        playerEquipment.EquipItem(sendedItemObject);

        EquipmentItem item = this.transform.GetChild(0).gameObject.GetComponent<EquipmentItem>();
        item.SetItem(sendedItemObject.id);

        if (CurrentItemType == ItemType.Arrow)
            item.SetAmount((int)sendedItemObject.count);
    }

    /// <summary>
    /// Each stack entry counts as one arrow: the entries are counted, and only the last popped item
    /// is equipped, with its count set to that total. Example: 12 entries equip one item with count
    /// 12. An empty stack equips nothing.
    /// </summary>
    void EquiptArrows(Stack itemStack)
    {
        // Calculate arrows
        Item neededItem = null;
        int arrows = 0;

        while (itemStack.Count > 0)
        {
            neededItem = itemStack.Pop() as Item;
            arrows++;
        }

        // Equip
        if (neededItem != null)
        {
            neededItem.count = (ObscuredInt)arrows;
            Equipt(neededItem);
        }
    }

    public override string GetItemId()
    {
        // Returns the id of whatever PlayerEquipment holds for this slot's item type.
        Item item = playerEquipment.GetItem(CurrentItemType);
        return item.id;
    }
}
