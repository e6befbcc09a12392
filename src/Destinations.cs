/// <summary>
/// Eight destinations numbered 0 to 7; Hub is 0, the default.
/// </summary>
public enum Destinations
{
	Hub,
	Harrington,
	Hydra1,
	Bridge1,
	Nowhere,
	Bridge2,
	Homing,
	Vapor3
}
