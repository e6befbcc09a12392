/// <summary>
/// Marks whether a larger or a smaller value counts as better.
/// </summary>
public enum BetterOrientation
{
	moreBetter,
	lessBetter
}
