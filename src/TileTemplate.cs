/*
 * Pooled tile prefab that holds placement settings and a cached bounding box. On its first call,
 * GetAll builds a registry keyed by TileType from the Prefab ids under "Tiles", keeping only
 * region tiles. TotalBounds measures the colliders once, in local space, and maps that box into
 * world space on every read, so moving or rotating the tile needs no new measurement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TileTemplate : PoolObject
{
    public int count = 1;

    public bool isRegion = true;

    [Header("Configurable")]
    public string trueId;

    public TileType type;

    [Range(0, 8)]
    public int minZone;

    [Range(0, 8)]
    public int maxZone = 8;

    public List<TileTemplate> siblings;

    public Sprite mapIcon;

    public bool alwaysActive;

    [Header("Autofill")]
    public Sprite map;

    public List<Index> offsets;

    public List<ObjectTemplate> objects;

    public List<Vector3> creaturesPositions;

    public List<Terminal> terminals;

    private static Dictionary<TileType, Dictionary<string, TileTemplate>> tiles;

    public static Dictionary<string, TileTemplate> GetAll(TileType type)
    {
        if (tiles != null)
        {
            return TileTemplate.tiles[type];
        }
        TileTemplate.tiles = new Dictionary<TileType, Dictionary<string, TileTemplate>>();
        foreach (TileType key in Enum.GetValues(typeof(TileType)))
        {
            TileTemplate.tiles.Add(key, new Dictionary<string, TileTemplate>());
        }
        List<string> ids = Prefab.GetIds("Tiles");
        foreach (string text in ids)
        {
            TileTemplate tileTemplate = Prefab.Get<TileTemplate>(text);
            // Dictionary.Add throws if an id repeats within one type.
            TileTemplate.tiles[tileTemplate.type].Add(text, tileTemplate);
        }
        foreach (TileType key2 in Enum.GetValues(typeof(TileType)))
        {
            // Non-region templates are dropped, and the rest are re-added ordered by zone span
            // ascending, then by sibling count descending; a span of 2 comes before a span of 8.
            TileTemplate.tiles[key2] = (from tile in TileTemplate.tiles[key2]                                           
                                                where tile.Value.isRegion
                                                orderby tile.Value.maxZone - tile.Value.minZone, tile.Value.siblings.Count descending
                                                select tile).ToDictionary(tile => tile.Key, tile => tile.Value);
        }
        return TileTemplate.tiles[type];

    }

    public Bounds TotalBounds
    {
        get
        {
            if (!totalLocalBounds.HasValue)
                CalculateTotalBounds();

            var localTotalBounds = totalLocalBounds.Value;
            var size = transform.TransformVector(localTotalBounds.size);
            // TransformVector keeps rotation signs: a 90-degree yaw turns size (4,2,6) into
            // (6,2,-4), and Abs makes it (6,2,4).
            var trueWorldSize = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
            return new Bounds(transform.TransformPoint(localTotalBounds.center), trueWorldSize);
        }
    }

    void CalculateTotalBounds()
    {
        var bounds = gameObject.FindComponentsInGameObject<Collider>()
            .Aggregate(new Bounds(transform.position, Vector3.one), (acc, collider) =>
            {
                acc.Encapsulate(collider.bounds);
                return acc;
            });
        // Raising the center by 2.5 while adding 5 to the height lifts the top by 5 and keeps the
        // bottom in place; a box from y 0 to 10 becomes 0 to 15.
        var extend = Vector3.up * 2.5f;        
        totalLocalBounds = new Bounds(transform.InverseTransformPoint(bounds.center + extend), transform.InverseTransformVector(bounds.size + extend * 2));
    }

    private void OnDrawGizmosSelected()
    {
        var b = TotalBounds;
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(b.center, b.size);
    }

    Bounds? totalLocalBounds;


}
