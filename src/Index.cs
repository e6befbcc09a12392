using System.Collections.Generic;

/// <summary>
/// A tile's place in the world grid. Offsets are turned by a direction in quarter turns, as
/// Direction.ToAngle turns the tile itself.
/// </summary>
[System.Serializable]
public struct Index
{
	public int x;
	public int y;

	public Index(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public Index Offset(Index offset, Direction direction)
	{
		switch (direction)
		{
			case Direction.Right:
				return new Index(x + offset.y, y - offset.x);
			case Direction.Down:
				return new Index(x - offset.x, y - offset.y);
			case Direction.Left:
				return new Index(x - offset.y, y + offset.x);
			default:
				return this + offset;
		}
	}

	/// <summary>
	/// Steps between two tiles when diagonal steps are allowed, so a ring of the spiral is one step away.
	/// </summary>
	public int Distance(Index other)
	{
		return System.Math.Max(System.Math.Abs(x - other.x), System.Math.Abs(y - other.y));
	}

	public bool InRange(int x, int y, int r)
	{
		int dx = x - this.x, dy = y - this.y;
		return dx * dx + dy * dy <= r * r;
	}

	/// <summary>
	/// This index, then the rings around it outwards, without end.
	/// </summary>
	public IEnumerable<Index> Spiral()
	{
		return Spiral(int.MaxValue);
	}

	/// <summary>
	/// This index, then the rings around it up to r steps away.
	/// </summary>
	public IEnumerable<Index> Spiral(int r)
	{
		yield return this;
		for (int ring = 1; ring <= r; ring++)
		{
			for (int dx = -ring; dx <= ring; dx++)
			{
				yield return new Index(x + dx, y + ring);
				yield return new Index(x + dx, y - ring);
			}
			for (int dy = -ring + 1; dy <= ring - 1; dy++)
			{
				yield return new Index(x + ring, y + dy);
				yield return new Index(x - ring, y + dy);
			}
		}
	}

	public static Index operator +(Index a, Index b)
	{
		return new Index(a.x + b.x, a.y + b.y);
	}

	public override bool Equals(object obj)
	{
		return obj is Index && ((Index)obj).x == x && ((Index)obj).y == y;
	}

	public override int GetHashCode()
	{
		return x * 73856093 ^ y * 19349663;
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
}
