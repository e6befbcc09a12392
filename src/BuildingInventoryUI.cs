/// <summary>
/// The inventory of a building (chest, shelter storage, item taker) in its window; the window
/// calls Init with the building's inventory when it opens.
/// </summary>
public class BuildingInventoryUI : InventoryUI
{
}
