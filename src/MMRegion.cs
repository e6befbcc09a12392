/// <summary>
/// Four region choices numbered 0 to 3, with AUTO last.
/// </summary>
public enum MMRegion
{
	EU,
	US,
	AP,
	AUTO
}
