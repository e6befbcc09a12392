/// <summary>
/// Inventory whose active item is slots[activeSlot], or null when out of range.
/// </summary>
public class PlayerInventory : Inventory
{
    public int activeSlot;
    public Item active
    {
        get
        {
            return activeSlot >= 0 && activeSlot < size ? slots[activeSlot] : null;
        }
    }
}
