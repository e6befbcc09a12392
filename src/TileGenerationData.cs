/// <summary>
/// One tile that the world data asks World to place: which template, where, and turned which way.
/// </summary>
public struct TileGenerationData
{
	public string tileId;
	public Index index;
	public Direction dir;
}
