/*
 * One ingredient cell in a recipe, showing its icon and a have / need count. Init reads the given
 * inventory, marks a shortfall in red and returns whether enough is held: holding 3 of 5 shows "3
 * / 5" in red and returns false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiptItem : MonoBehaviour
{
    public Image icon;
    public Text count;

    public string id
    {
        get;
        private set;
    }

    public bool Init(Item item, Inventory inventory)
    {
        id = item.id;
        icon.sprite = Item.Icon(id);
        int currentCount = inventory.Count(item.id);
        count.text = currentCount.ToString() + " / " + item.count;

        if (currentCount < (int)item.count)
            count.color = ColorSystem.GetInstance().GetColor("red");
        else
            count.color = Color.white;

        return currentCount >= (int)item.count;
    }

    /// <summary>
    /// Uses the local player's inventory and requires an exact match, not just enough.
    /// </summary>
    public bool CountIsEqual(Item item)
    {
        int currentCount = Player.local.inventory.Count(item.id);
        return currentCount == (int)item.count;
    }
}
