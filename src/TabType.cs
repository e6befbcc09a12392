/// <summary>
/// Tab identity holding a read-only ID string, fixed at construction.
/// </summary>
public class TabType
{
	public readonly string ID;

	public TabType(string id)
	{
		ID = id;
	}
}
