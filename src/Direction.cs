/// <summary>
/// Four directions clockwise from Up, then Random as value 4.
/// </summary>
public enum Direction
{
	Up,
	Right,
	Down,
	Left,
	Random
}
