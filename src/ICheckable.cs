/// <summary>
/// A single bool-returning Check method for any implementing type.
/// </summary>
public interface ICheckable
{
	bool Check();
}
