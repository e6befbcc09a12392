/// <summary>
/// Tags compared by name in code.
/// </summary>
public static class StringConstants
{
	public const string Enemy = "Enemy";
}
