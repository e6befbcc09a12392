public enum TileState
{
	Unloaded,
	Loaded,
	Created
}
