public enum WorldState
{
	/// <summary>
	/// Generating is 0, so a field of this type that is never assigned reads as Generating.
	/// </summary>
	Generating,
	GeneratedNotLoaded,
	ReadyAndLoaded
}
