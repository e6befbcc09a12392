/// <summary>
/// Experience categories; None is 0, the default, followed by five kinds.
/// </summary>
public enum ExperienceType
{
	None,
	Hunt,
	Mobility,
	Attack,
	Defence,
	Economics
}
