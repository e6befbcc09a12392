/*
 * Lets a player pick up a world item and shows the item's name in a popup while the cursor is over
 * it. Use checks that both player and item are alive, that the player is in range and that the
 * player is standing. In multiplayer it then checks for inventory or equipment room and sends a
 * pickup request with Pickuping as the callback; otherwise it calls Pickuping directly. Pickuping
 * stores the item, writes the returned count back on the world item and removes the object when
 * that count is zero. MouseEnter, Showing and MouseExit share popUpItem: the coroutine follows the
 * item while the popup exists, and MouseExit destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(IItemModel))]
public class ItemUsable: Usable, ISelectorHandler
{
    private IItemModel model;
    private GameObject popUpItem;
    private RectTransform popUpRect;

    public ItemUsable()
    {
        // Offsets used by Showing: transformOffset is added to the item's world position, and
        // offsetPosition moves the popup 30 pixels up on screen.
        transformOffset = new Vector3(0.0f, 0.0f, 0.0f);
        offsetPosition = new Vector3(0.0f, 30.0f, 0.0f);
    }

    void Awake()
    {
        // Any IItemModel works here, such as ItemModel or ItemModelProxy.
        model = GetComponent<IItemModel>();
    }

    public override bool Use(Player sender)
    {
        // Each failed check logs and returns false; once past them, Use returns true even when the
        // multiplayer request is not sent because the inventory is full.
        if (sender.isDead || model.Model.isDead)
        {
            Debug.Log("Can't pick up item, player or item is dead");
            return false;
        }
        if (Vector3.Distance(sender.transform.position, base.transform.position) > usableDistance)
        {
            Debug.Log("Can't pick up item, too far");
            return false;
        }
        if (!sender.control.standed)
        {
            Debug.Log("Can't pick up item, not standing");
            return false;
        }
        BackgroundSound.instance.PlaySound("MouseClick", 0);

        if (MultiplayerManager.instance != null)
        {
            // BerriesFake items are checked for room as one Berries, the same item Pickuping
            // stores for them.
            Item itemComp = model.Id.Contains("BerriesFake") ? new Item("Berries", 1) : model.Item;

            if (sender.inventory.CanAdd(itemComp) || sender.equipment.CanEquip(itemComp))
            {
                MultiplayerManager.instance.localTransport.SendPickupRequest(new Transport.PickupResponse(Pickuping), sender, model.Uid);
            }
            else
            {
                Debug.Log("Can't puck up item, inventory can't fit it");
                // A full inventory only shows a world popup; no request is sent.
                GUICanvasSoul.Instance.InstPopUpWorld(transform.position, "Interface:Full".T(), 0f, -1, 30f, 2f);
            }
        }
        else
        {
            Pickuping(sender);
        }
        return true;
    }

    void Pickuping(Player sender)
    {
        Debug.Log($"Picking up item uid {model.Uid} by player {sender.name}");

        Item itemToStore = model.Item;
        if (model.Id.Contains("BerriesFake"))
        {
            itemToStore = new Item("Berries", 1);
        } else
        {
            if (model.Id.Contains("RevolverAmmoEnvironment"))
            {
                itemToStore = new Item("RevolverAmmo", model.Max);
            }
        }
        // The value from sender.Pickup becomes the item's new count, with 0 or less stored as 1: a
        // return of 3 leaves a count of 3, while 0 sets 1 and then removes the object.
        int remainingSpace = sender.Pickup(itemToStore);
        model.Item.count = remainingSpace <= 0 ? 1 : remainingSpace;

        if (remainingSpace == 0)
        {
            Remove();
        }
        // The popup is closed because its text may no longer match the count.
        MouseExit();
    }

    private void Remove()
    {
        Debug.Log("Removing picked up item");
        model.Pickup();
    }

    public void MouseEnter()
    {
        // Closing first keeps a repeated enter from leaving a second popup.
        MouseExit();
        GameObject popUp = Instantiate(GUICanvasSoul.Instance.itemPopUpObject, Vector3.zero, Quaternion.identity) as GameObject;
        popUpItem = popUp;
        popUpRect = popUp.GetComponent<RectTransform>();
        popUpRect.SetParent(GUICanvasSoul.Instance.GameInterface.PopUpItemBay);
        // Scale is reset after reparenting under PopUpItemBay.
        popUpRect.localScale = Vector3.one;
        StartCoroutine(Showing());
        string itemText = Item.Title(model.Id);
        // Count is shown only above one, e.g. the title followed by (3).
        if(model.Item.count > 1)
        {
            itemText += " (" + model.Item.count + ")";
        }
        popUp.GetComponent<UnityEngine.UI.Text>().text = itemText;
    }

    IEnumerator Showing()
    {
        // Runs until popUpItem is null, which also happens when the popup is destroyed elsewhere,
        // since destroyed Unity objects compare equal to null; the final MouseExit then clears the
        // field.
        while (popUpItem != null)
        {
            popUpRect.position = Camera.main.WorldToScreenPoint(transform.position + transformOffset) + offsetPosition;
            yield return YieldContainer.EndOfFrame;
        }
        MouseExit();
    }

    private void OnDisable()
    {
        // Same cleanup as MouseExit, so the popup does not outlive the disabled item.
        if (popUpItem != null)
        {
            StopAllCoroutines();

            Destroy(popUpItem);
            popUpItem = null;
        }
    }

    public void MouseExit()
    {
        if (popUpItem != null)
        {
            StopAllCoroutines();

            Destroy(popUpItem);
            popUpItem = null;
        }
    }

    /// <summary>
    /// True only when both rays hit and a Default or Underground collider lies nearer than the
    /// Usable one along the line from 2 units above the player to the item.
    /// </summary>
    bool CheckWalls(Player sender)
    {
        int layerMask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Underground");
        int layerMask2 = 1 << LayerMask.NameToLayer("Usable");
        Vector3 from = new Vector3(sender.position.x, sender.position.y + 2f, sender.position.z);
        Vector3 vector = base.transform.position - from;
        float magnitude = vector.magnitude;
        Vector3 direction = vector / magnitude;
        RaycastHit raycastHit;
        RaycastHit raycastHit2;
        if (Physics.Raycast(from, direction, out raycastHit, magnitude, layerMask) && Physics.Raycast(from, direction, out raycastHit2, magnitude, layerMask2) && raycastHit.distance < raycastHit2.distance)
        {
            Debug.LogWarning("Can't use item because something hinders! (gameObject with layer: Default)");
            return true;
        }
        return false;
    }
}
