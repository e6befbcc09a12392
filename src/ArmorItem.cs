/// <summary>
/// Plain value type holding two string ids and a flag named arms.
/// </summary>
public struct ArmorItem
{
	public string id;

	public string backpackId;

	public bool arms;
}
