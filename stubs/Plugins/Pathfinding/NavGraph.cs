// Stand-in for Pathfinding.NavGraph: the base of the graphs AstarPath scans and searches.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public abstract class NavGraph
    {
        internal abstract void Scan();

        internal abstract void UpdateArea(Bounds bounds);

        // Numbers the connected walkable regions from nextArea on; returns the next free number.
        internal abstract uint FloodFill(uint nextArea);

        // The nearest walkable node within maxDistance (in area, unless area is 0); maxDistance shrinks to its distance.
        internal abstract GraphNode NearestWalkable(Vector3 position, uint area, ref float maxDistance);

        internal abstract List<GraphNode> FindPath(GraphNode start, GraphNode end);
    }
}
