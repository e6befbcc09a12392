/*
 * Plain data holder for counts of opened tiles by kind and the ids of opened tiles.
 */
using System.Collections.Generic;

public class TileOpenedCounter
{
    public int radiostations;
    public int anomalies;
    public int warehouses;
    public List<string> tilesId = new List<string>();
}
