/// <summary>
/// Kinds of entity that physics queries look for; ToLayer gives the layer mask.
/// </summary>
public enum EntityType
{
	LocalPlayer
}
