/// <summary>
/// Nine screen anchors row by row, then All as value 9.
/// </summary>
public enum GameInterfaceGroup
{
	TopLeft,
	TopMid,
	TopRight,
	CenterLeft,
	CenterMid,
	CenterRight,
	BottomLeft,
	BottomMid,
	BottomRight,
	All
}
