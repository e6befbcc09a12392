/// <summary>
/// Seven debug display modes numbered 0 to 6; Areas is the default.
/// </summary>
public enum GraphDebugMode
{
	Areas,
	G,
	H,
	F,
	Penalty,
	Connections,
	Tags
}
