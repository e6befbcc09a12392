// Stand-in for Pathfinding.GridGraph: a rectangular grid of nodes, scanned through Physics and searched with A*.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class GridGraph : NavGraph
    {
        private const float Sqrt2 = 1.41421356f;
        // Neighbour order as in A*: four straight directions, then the diagonal between direction i and i + 1.
        private static readonly int[] s_Dx = { 0, 1, 0, -1, 1, 1, -1, -1 };
        private static readonly int[] s_Dz = { -1, 0, 1, 0, -1, 1, 1, -1 };

        /// <summary>
        /// The grid here is always axis-aligned around center, while the real GridGraph also
        /// applies its rotation setting.
        /// </summary>
        public Vector3 center;
        // The graph's size in world units; width and depth follow from it and nodeSize at each scan.
        public Vector2 unclampedSize = new Vector2(10, 10);
        public float nodeSize = 1f;
        public int width;
        public int depth;
        public float maxClimb = 0.4f;
        public bool cutCorners = true;
        public GraphCollision collision = new GraphCollision();
        public GraphNode[] nodes;

        private Vector2 size;
        private Vector3 origin;
        private readonly List<GraphNode> neighbours = new List<GraphNode>(8);
        private readonly List<float> costs = new List<float>(8);
        private int[] searchStamp;
        private int[] searchParent;
        private float[] searchCost;
        private int searchId;

        internal override void Scan()
        {
            size = new Vector2(Math.Abs(unclampedSize.x), Math.Abs(unclampedSize.y));
            nodeSize = Math.Max(Math.Max(nodeSize, 0.001f), Math.Max(size.x, size.y) / 1024f);
            size = new Vector2(Math.Max(size.x, nodeSize), Math.Max(size.y, nodeSize));
            width = Mathf.FloorToInt(size.x / nodeSize);
            depth = Mathf.FloorToInt(size.y / nodeSize);
            origin = center - new Vector3(size.x, 0, size.y) * 0.5f;
            nodes = new GraphNode[width * depth];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = new GraphNode(i);
                Recalculate(nodes[i]);
            }
            searchStamp = new int[nodes.Length];
            searchParent = new int[nodes.Length];
            searchCost = new float[nodes.Length];
        }

        private void Recalculate(GraphNode node)
        {
            Vector3 position = origin + new Vector3((node.index % width + 0.5f) * nodeSize, 0, (node.index / width + 0.5f) * nodeSize);
            node.Walkable = collision.Check(ref position, nodeSize);
            node.position = (Int3)position;
        }

        /// <summary>
        /// Only walkability and position are recomputed here; the real graph update can also change
        /// penalties and tags.
        /// </summary>
        internal override void UpdateArea(Bounds bounds)
        {
            if (nodes == null)
            {
                return;
            }
            float margin = collision.diameter * nodeSize * 0.5f;
            int xmin = Mathf.Max(0, Mathf.FloorToInt((bounds.min.x - margin - origin.x) / nodeSize));
            int xmax = Mathf.Min(width - 1, Mathf.FloorToInt((bounds.max.x + margin - origin.x) / nodeSize));
            int zmin = Mathf.Max(0, Mathf.FloorToInt((bounds.min.z - margin - origin.z) / nodeSize));
            int zmax = Mathf.Min(depth - 1, Mathf.FloorToInt((bounds.max.z + margin - origin.z) / nodeSize));
            for (int z = zmin; z <= zmax; z++)
            {
                for (int x = xmin; x <= xmax; x++)
                {
                    Recalculate(nodes[z * width + x]);
                }
            }
        }

        public NNInfo GetNearest(Vector3 position)
        {
            if (nodes == null)
            {
                return new NNInfo(null);
            }
            int x = Mathf.Clamp(Mathf.FloorToInt((position.x - origin.x) / nodeSize), 0, width - 1);
            int z = Mathf.Clamp(Mathf.FloorToInt((position.z - origin.z) / nodeSize), 0, depth - 1);
            return new NNInfo(nodes[z * width + x]);
        }

        public List<GraphNode> GetNodesInArea(Bounds b)
        {
            if (nodes == null)
            {
                return null;
            }
            var inArea = new List<GraphNode>();
            int xmin = Mathf.Max(0, Mathf.FloorToInt((b.min.x - origin.x) / nodeSize));
            int xmax = Mathf.Min(width - 1, Mathf.FloorToInt((b.max.x - origin.x) / nodeSize));
            int zmin = Mathf.Max(0, Mathf.FloorToInt((b.min.z - origin.z) / nodeSize));
            int zmax = Mathf.Min(depth - 1, Mathf.FloorToInt((b.max.z - origin.z) / nodeSize));
            for (int z = zmin; z <= zmax; z++)
            {
                for (int x = xmin; x <= xmax; x++)
                {
                    GraphNode node = nodes[z * width + x];
                    if (b.Contains((Vector3)node.position))
                    {
                        inArea.Add(node);
                    }
                }
            }
            return inArea;
        }

        internal override GraphNode NearestWalkable(Vector3 position, uint area, ref float maxDistance)
        {
            if (nodes == null)
            {
                return null;
            }
            int cx = Mathf.Clamp(Mathf.FloorToInt((position.x - origin.x) / nodeSize), 0, width - 1);
            int cz = Mathf.Clamp(Mathf.FloorToInt((position.z - origin.z) / nodeSize), 0, depth - 1);
            GraphNode best = null;
            for (int r = 0; r < Math.Max(width, depth) && (r - 1) * nodeSize <= maxDistance; r++)
            {
                for (int z = cz - r; z <= cz + r; z++)
                {
                    if (z < 0 || z >= depth)
                    {
                        continue;
                    }
                    int step = z == cz - r || z == cz + r ? 1 : 2 * r;
                    for (int x = cx - r; x <= cx + r; x += Math.Max(step, 1))
                    {
                        if (x < 0 || x >= width)
                        {
                            continue;
                        }
                        GraphNode node = nodes[z * width + x];
                        if (!node.Walkable || (area != 0 && node.Area != area))
                        {
                            continue;
                        }
                        float distance = Vector3.Distance((Vector3)node.position, position);
                        if (distance < maxDistance)
                        {
                            maxDistance = distance;
                            best = node;
                        }
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// Every node can get all eight neighbours here; the real GridGraph can also be limited to
        /// four.
        /// </summary>
        private void GetConnections(GraphNode node, List<GraphNode> result, List<float> cost)
        {
            result.Clear();
            cost.Clear();
            int x = node.index % width;
            int z = node.index / width;
            int straight = 0;
            for (int i = 0; i < 8; i++)
            {
                if (i >= 4)
                {
                    int a = (straight >> (i - 4)) & 1;
                    int b = (straight >> ((i - 3) % 4)) & 1;
                    if ((cutCorners ? a | b : a & b) == 0)
                    {
                        continue;
                    }
                }
                int nx = x + s_Dx[i];
                int nz = z + s_Dz[i];
                if (nx < 0 || nz < 0 || nx >= width || nz >= depth)
                {
                    continue;
                }
                GraphNode other = nodes[nz * width + nx];
                if (!other.Walkable || (maxClimb > 0 && Math.Abs(other.position.y - node.position.y) > maxClimb * Int3.FloatPrecision))
                {
                    continue;
                }
                if (i < 4)
                {
                    straight |= 1 << i;
                }
                result.Add(other);
                cost.Add(i < 4 ? nodeSize : nodeSize * Sqrt2);
            }
        }

        internal override uint FloodFill(uint nextArea)
        {
            if (nodes == null)
            {
                return nextArea;
            }
            foreach (var node in nodes)
            {
                node.Area = 0;
            }
            var open = new Stack<GraphNode>();
            foreach (var seed in nodes)
            {
                if (!seed.Walkable || seed.Area != 0)
                {
                    continue;
                }
                seed.Area = nextArea;
                open.Push(seed);
                while (open.Count > 0)
                {
                    GetConnections(open.Pop(), neighbours, costs);
                    foreach (var other in neighbours)
                    {
                        if (other.Area == 0)
                        {
                            other.Area = nextArea;
                            open.Push(other);
                        }
                    }
                }
                nextArea++;
            }
            return nextArea;
        }

        internal override List<GraphNode> FindPath(GraphNode start, GraphNode end)
        {
            searchId++;
            Vector3 target = (Vector3)end.position;
            var heap = new List<KeyValuePair<float, int>>();
            searchStamp[start.index] = searchId;
            searchCost[start.index] = 0;
            searchParent[start.index] = -1;
            HeapPush(heap, Vector3.Distance((Vector3)start.position, target), start.index);
            while (heap.Count > 0)
            {
                var top = HeapPop(heap);
                int current = top.Value;
                if (current == end.index)
                {
                    var result = new List<GraphNode>();
                    for (int i = current; i >= 0; i = searchParent[i])
                    {
                        result.Add(nodes[i]);
                    }
                    result.Reverse();
                    return result;
                }
                float g = searchCost[current];
                if (top.Key > g + Vector3.Distance((Vector3)nodes[current].position, target) + 1e-4f)
                {
                    continue;
                }
                GetConnections(nodes[current], neighbours, costs);
                for (int k = 0; k < neighbours.Count; k++)
                {
                    int other = neighbours[k].index;
                    float cost = g + costs[k];
                    if (searchStamp[other] == searchId && searchCost[other] <= cost)
                    {
                        continue;
                    }
                    searchStamp[other] = searchId;
                    searchCost[other] = cost;
                    searchParent[other] = current;
                    HeapPush(heap, cost + Vector3.Distance((Vector3)nodes[other].position, target), other);
                }
            }
            return null;
        }

        private static void HeapPush(List<KeyValuePair<float, int>> heap, float key, int value)
        {
            heap.Add(new KeyValuePair<float, int>(key, value));
            int i = heap.Count - 1;
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                if (heap[parent].Key <= heap[i].Key)
                {
                    break;
                }
                var swap = heap[parent];
                heap[parent] = heap[i];
                heap[i] = swap;
                i = parent;
            }
        }

        private static KeyValuePair<float, int> HeapPop(List<KeyValuePair<float, int>> heap)
        {
            var top = heap[0];
            heap[0] = heap[heap.Count - 1];
            heap.RemoveAt(heap.Count - 1);
            int i = 0;
            while (true)
            {
                int smallest = i;
                int left = 2 * i + 1;
                int right = left + 1;
                if (left < heap.Count && heap[left].Key < heap[smallest].Key)
                {
                    smallest = left;
                }
                if (right < heap.Count && heap[right].Key < heap[smallest].Key)
                {
                    smallest = right;
                }
                if (smallest == i)
                {
                    return top;
                }
                var swap = heap[smallest];
                heap[smallest] = heap[i];
                heap[i] = swap;
                i = smallest;
            }
        }
    }
}
