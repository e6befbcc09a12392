using UnityEngine;

/// <summary>
/// The local player's inventory on the HUD: the first quickSlotsCount slots in the quick bar, the
/// rest in the backpack panel.
/// </summary>
public class PlayerInventoryUI : InventoryUI
{
    [SerializeField]
    private RectTransform backpackParent;
    [SerializeField]
    private int quickSlotsCount = 8;

    private void Start()
    {
        Init(GUICanvasSoul.Instance.player.inventory);
    }

    protected override Transform SlotParent(int index)
    {
        return index < quickSlotsCount ? base.SlotParent(index) : backpackParent;
    }
}
