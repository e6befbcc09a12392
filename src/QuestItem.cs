/*
 * Displays a quest item's icon and count, and can blank both out for an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestItem : MonoBehaviour
{
    [SerializeField]
    private Image itemIcon;
    [SerializeField]
    private Text countText;

    public Item item;

    public void SetItem(Item _item)
    {
        item = _item;

        itemIcon.sprite = Item.Icon(item.id);
        // The count is visible only above one, so a count of 1 hides it and 3 shows "3".
        countText.enabled = item.count > 1;
        countText.text = item.count.ToString();
    }

    public void SetEmpty()
    {
        itemIcon.enabled = false;
        countText.enabled = false;
    }

}
