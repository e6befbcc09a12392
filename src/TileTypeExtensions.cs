/*
 * Lazily enumerates every TileType, skipping SimpleRegion2, SideQuest2, PowerStation and Anomaly2
 * unless secondWorldEnabled is true. SecondWorldTile is the test for that set of four.
 */
using System;
using System.Collections.Generic;

public static class TileTypeExtensions
{
	public static IEnumerable<TileType> GetAllTiles(bool secondWorldEnabled)
	{
		foreach (TileType tileType in Enum.GetValues(typeof(TileType)))
		{
			if (!secondWorldEnabled && SecondWorldTile(tileType))
			{
				continue;
			}
			yield return tileType;
		}
	}

    public static bool SecondWorldTile(this TileType tileType)
    {
        return tileType == TileType.SimpleRegion2
               || tileType == TileType.SideQuest2
               || tileType == TileType.PowerStation
               || tileType == TileType.Anomaly2;
    }
}
