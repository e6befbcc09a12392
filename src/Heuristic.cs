/// <summary>
/// Four heuristic choices; None is last, value 3, not the default.
/// </summary>
public enum Heuristic
{
	Manhattan,
	DiagonalManhattan,
	Euclidean,
	None
}
