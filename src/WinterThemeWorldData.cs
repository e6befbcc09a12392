/*
 * Serialized world-generation data: world sizes, start tiles, border tile lists and creature
 * zones. GenerateCustomTiles lazily yields the fixed tiles in a set order: the center layout
 * first, then the left, right, down and up strips, and then, only when the second world is
 * enabled, two further strips limited to columns from firstWorldSize on. GetZone maps a grid index
 * to a zone number: 6 to 8 for second-world areas when that world is enabled, and otherwise rings
 * of growing width around firstWorldCenter, capped at 6. Cleanup is an editor action that drops
 * entries whose id is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class CreatureData
{
	public string id;
	public int chance;
}

[System.Serializable]
public class ZoneData
{
	public int zone;
	public int min;
	public int max;

	public CreatureData[] creatures;
}

[System.Serializable]
public class TileData
{
	public string id;
	public Index offset;
	public Direction dir;
	/// <summary>
	/// Marked obsolete; the generators here read dir instead.
	/// </summary>
	[UnityEngine.SerializeField, System.Obsolete]
	internal string direction;
	/// <summary>
	/// When this is -1, the id is used as is. Otherwise, for center tiles, a numbered variant of
	/// the id is drawn.
	/// </summary>
	public int randomMax = -1;
}

[CreateAssetMenu( fileName = "WorldData", menuName = "Data/World data", order = 4 )]
public class WorldData : ScriptableObject
{
	public int width;
	public int height;
	public int firstWorldSize;
	public Index firstWorldCenter;
	public int secondWorldSize;
	public Index secondWorldOffset;
	public string[] startTiles;
	public Direction[] startTilesDirections;
	public int regionRange;
	public bool secondWorldEnabled;
	[SerializeField]
	private TileData[] center;
	[SerializeField]
	private TileData[] left;
	[SerializeField]
	private TileData[] right;
	[SerializeField]
	private TileData[] down;
	[SerializeField]
	private TileData[] up;
	[SerializeField]
	private TileData[] down2;
	[SerializeField]
	private TileData[] up2;
	public ZoneData[] zones;
	public Vector3 hubStartPlayerPosition;
	public Vector3[] startPlayerPositions;
	private static WorldData _instance;
	const string SYSTEM_PATH = "Assets/Data/WorldData.asset";

	public static WorldData instance
	{
		get { return _instance; }
		set { _instance = value; }
	}

	private IEnumerable<TileGenerationData> GenerateFirstWorldTiles(int startTileIndex, System.Random random)
	{
		string lastId = string.Empty;
		foreach(TileData tile in center)
		{
			var dir = tile.dir;
			var resultId = tile.id;
			// The placeholder "Start" takes both its id and its direction from the chosen start
			// tile, so startTileIndex must be a valid index into both arrays.
			if(tile.id == "Start")
			{
                resultId = startTiles[startTileIndex];
                dir = startTilesDirections[startTileIndex];
			}
			if(tile.randomMax != -1)
			{
				// Redraws until the result differs from the variant drawn last, which needs
				// randomMax of at least 2 when two entries of the same id follow each other.
				do
				{
					// The upper bound of Random.Next is exclusive, so a randomMax of 3 turns id X
					// into X-1, X-2 or X-3.
					resultId = tile.id + "-" + random.Next(1, tile.randomMax + 1);
				} while(lastId == resultId);
				lastId = resultId;
			}			

			yield return new TileGenerationData() { tileId = resultId, index = firstWorldCenter.Offset(tile.offset, Direction.Up), dir = dir };
		}

		Debug.Log("Custom tiles left");
		foreach(TileData tile in left)
			for(int y = tile.offset.x; y < height - tile.offset.x; y++)
				yield return new TileGenerationData() { tileId = tile.id, index = new Index(tile.offset.x, y), dir = tile.dir };
		Debug.Log("Custom tiles right");
		foreach(TileData tile in right)
			for(int y = 0; y < height; y++)
				yield return new TileGenerationData() { tileId = tile.id, index = new Index(width - 1 + tile.offset.x, y), dir = tile.dir };
		Debug.Log("Custom tiles down");
		foreach(TileData tile in down)
			for(int x = tile.offset.y; x < width - tile.offset.y; x++)
				yield return new TileGenerationData() { tileId = tile.id, index = new Index(x, tile.offset.y), dir = tile.dir };
		Debug.Log("Custom tiles up");
		foreach(TileData tile in up)
			for(int x = 0; x < width + tile.offset.y; x++)
				if(x <= firstWorldSize)
					yield return new TileGenerationData() { tileId = tile.id, index = new Index(x, height - 1 + tile.offset.y), dir = tile.dir };
	}

	private IEnumerable<TileGenerationData> GenerateSecondWorldTiles()
	{
		Debug.Log("Custom tiles down2");
		foreach(TileData tile in down2)
			for(int x = tile.offset.y; x < width; x++)
				if(x >= firstWorldSize)
					yield return new TileGenerationData() { tileId = tile.id, index = new Index(x, tile.offset.y), dir = tile.dir };
		Debug.Log("Custom tiles up2");
		foreach(TileData tile in up2)
			for(int x = 0; x < width; x++)
				if(x >= firstWorldSize)
					yield return new TileGenerationData() { tileId = tile.id, index = new Index(x, height - 1 + tile.offset.y), dir = tile.dir };
	}

	/// <summary>
	/// Each enumeration draws new values from the same Random, so enumerating twice can give
	/// different center tile variants.
	/// </summary>
	public IEnumerable<TileGenerationData> GenerateCustomTiles(int startTileIndex, System.Random random)
	{
		foreach(var t in GenerateFirstWorldTiles(startTileIndex, random))
			yield return t;

		if(!secondWorldEnabled)
			yield break;

		foreach(var t in GenerateSecondWorldTiles())
			yield return t;
	}

	public TileData GetCenterTileData(string id)
	{
		// Returns the first center entry with that id, or null if there is none.
		return center.FirstOrDefault(d => d.id == id);
	}

	public int GetZone(Index index)
	{
		if(secondWorldEnabled)
		{
			int learningMapTop = secondWorldOffset.x - 2;
			int learningMapLeft = secondWorldOffset.x - 1;
			// An inclusive square whose side reaches secondWorldSize past its corner at
			// (secondWorldOffset.x - 1, secondWorldOffset.y - 1).
			Index learningMapMinArea = new Index(learningMapLeft, secondWorldOffset.y - 1);
			Index learningMapMaxArea = new Index(learningMapMinArea.x + secondWorldSize, learningMapMinArea.y + secondWorldSize);

			if(index.x >= learningMapMinArea.x && index.y >= learningMapMinArea.y && index.x <= learningMapMaxArea.x && index.y <= learningMapMaxArea.y)
			{
				// Inside the square, zone 6 is the half nearer the minimum corner, with ties also
				// going to 6; the far half is zone 7.
				if( learningMapMaxArea.Distance( index ) >= learningMapMinArea.Distance( index ) )
				{
					return 6;
				}
				else
				{
					return 7;
				}
			}

			bool isWestSide = index.x <= learningMapTop;
			bool isSouthSide = index.x >= learningMapLeft;
			bool isNorthSide = index.y > learningMapMaxArea.y || !(index.y > learningMapMinArea.y);

			// Zone 8 covers two cases: west of the square with y at least firstWorldSize + 2, and
			// from the square's left column eastward with y above the square or not above its
			// bottom edge.
			if((isWestSide && index.y >= firstWorldSize + 2) || (isSouthSide && isNorthSide))
				return 8;
		}

		int distance = index.Distance(firstWorldCenter);
		int zone = 0;

		int maximumTiles = 2;
		// Rings widen by one each step: 2, 3, 4 and so on. For distance 7: 7 - 2 = 5 gives zone 1,
		// then 5 - 3 = 2 gives zone 2, and 2 is not above 4, so the result is zone 2.
		while(distance > maximumTiles)
		{
			distance = distance - maximumTiles;
			maximumTiles += 1;
			zone += 1;
		}
		// The cap keeps this first-world formula from returning 7 or 8.
		return Mathf.Min(zone, 6);
	}

	private void CleanupEmptyIds(ref TileData[] tiles)
	{
		// Assigns a new array, which is why the parameter is passed by ref.
		tiles = new List<TileData>(tiles).Where(t => !string.IsNullOrEmpty(t.id)).ToArray();
	}

	/// <summary>
	/// Inspector context-menu action that runs the empty-id cleanup on all seven tile lists.
	/// </summary>
	[ContextMenu("Clean up")]
	public void Cleanup()
	{
		CleanupEmptyIds(ref center);
		CleanupEmptyIds(ref left);
		CleanupEmptyIds(ref right);
		CleanupEmptyIds(ref down);
		CleanupEmptyIds(ref up);
		CleanupEmptyIds(ref down2);
		CleanupEmptyIds(ref up2);
	}
}
