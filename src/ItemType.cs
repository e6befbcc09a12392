/// <summary>
/// Item categories. None is -1, so zero means Consumable.
/// </summary>
public enum ItemType
{
	None = -1,
	Consumable = 0,
	Ingridient = 1,
	Throwing = 2,
	Buildable = 3,
	Helm = 4,
	Armor = 5,
	Arrow = 6,
	Weapon = 7,
	Boots = 8,
	Tool = 9,
	Backpack = 10,
	Quest = 11,
	Resource = 12,
	Chargable = 13,
	AnimalTool = 14,
	// Other names in use for the same categories.
	Useful = Consumable,
	Simple = Ingridient
}
