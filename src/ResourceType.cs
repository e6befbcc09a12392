/// <summary>
/// Build and extraction resources. The names are the item ids, and the value is the popup icon
/// index.
/// </summary>
public enum ResourceType
{
    Wood,
    Stone,
    Leather,
    Iron
}
