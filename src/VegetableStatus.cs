/// <summary>
/// Every status above Ungrowed shows plantStates[(int)status - 1]: dug earth, seedling, grown plant.
/// </summary>
public enum VegetableStatus
{
	Ungrowed,
	NotPlanted,
	Growing,
	Growed
}
