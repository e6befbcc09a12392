using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD slot showing the weapon in the local player's hand, refreshed whenever equipment changes.
/// </summary>
public class WeaponItem : MonoBehaviour
{
    [SerializeField]
    private Image icon;

    private Equipment equipment;
    private PopUpController popUp;
    private string shownId;

    public Item Item
    {
        // Reads equipment on every access, so it stays null-unsafe until Start has set equipment.
        get { return equipment.EquipedWeapon; }
    }

    private void Start()
    {
        equipment = GUICanvasSoul.Instance.player.equipment;
        popUp = GetComponent<PopUpController>();
        equipment.ItemEquippedEvent += OnEquipped;
        equipment.ItemUnequipEvent += OnUnequipped;
        // Refreshes once here, since a weapon equipped before these handlers were attached raised
        // no event for this slot.
        Refresh();
    }

    private void OnDestroy()
    {
        // equipment is still null when the object is destroyed before Start ran, and then nothing
        // was subscribed.
        if (equipment != null)
        {
            equipment.ItemEquippedEvent -= OnEquipped;
            equipment.ItemUnequipEvent -= OnUnequipped;
        }
    }

    private void OnEquipped(string id)
    {
        Refresh();
    }

    private void OnUnequipped(int type)
    {
        Refresh();
    }

    private void Refresh()
    {
        Item item = Item;
        string id = item != null ? item.id : null;
        // shownId starts null, so an empty hand on the first refresh leaves the pop-up alone;
        // re-equipping the same id does not close it either.
        if (id != shownId)
        {
            // Closes a pop-up still showing the weapon that left the hand.
            GUICanvasSoul.Instance.PopUpCheckIfItemChange(shownId);
            shownId = id;
        }
        icon.enabled = item != null;
        icon.sprite = item != null ? Item.Icon(item.id) : null;
        if (popUp != null)
        {
            popUp.enabled = item != null;
        }
    }
}
