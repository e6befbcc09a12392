/// <summary>
/// Three drop kinds; Item is 0 and thus the default.
/// </summary>
public enum DropType
{
	Item,
	Droppable,
	BoneKnife
}
