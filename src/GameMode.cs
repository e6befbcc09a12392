/// <summary>
/// Two modes; Norm is 0 and therefore the default.
/// </summary>
public enum GameMode
{
	Norm,
	EZ
}
