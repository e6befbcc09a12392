/// <summary>
/// Two detection kinds; Vision is 0, the default, and Smell is 1.
/// </summary>
public enum AIDetectionType
{
	Vision,
	Smell
}
