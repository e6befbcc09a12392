// Stand-in for Seeker (A* Pathfinding Project): finds a path over AstarPath.active's graphs; the result is ready on return.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class Seeker : MonoBehaviour
{
    public Path StartPath(Vector3 start, Vector3 end)
    {
        var path = new Path();
        List<GraphNode> nodes = null;
        GraphNode startNode = null;
        GraphNode endNode = null;
        NavGraph graph = null;
        var astar = AstarPath.active;
        if (astar != null)
        {
            float distance = astar.maxNearestNodeDistance;
            foreach (var candidate in astar.graphs)
            {
                GraphNode node = candidate?.NearestWalkable(start, 0, ref distance);
                if (node != null)
                {
                    startNode = node;
                    graph = candidate;
                }
            }
        }
        if (startNode != null)
        {
            float distance = astar.maxNearestNodeDistance;
            endNode = graph.NearestWalkable(end, startNode.Area, ref distance);
        }
        if (endNode != null)
        {
            nodes = graph.FindPath(startNode, endNode);
        }
        if (nodes == null)
        {
            path.CompleteState = PathCompleteState.Error;
            return path;
        }
        foreach (var node in nodes)
        {
            path.vectorPath.Add((Vector3)node.position);
        }
        if (nodes.Count == 1)
        {
            path.vectorPath.Add(path.vectorPath[0]);
        }
        path.vectorPath[0] = ClosestOnNode(graph, startNode, start);
        path.vectorPath[path.vectorPath.Count - 1] = ClosestOnNode(graph, endNode, end);
        path.CompleteState = PathCompleteState.Complete;
        return path;
    }

    // The point clamped into the node's cell, at the node's height.
    private static Vector3 ClosestOnNode(NavGraph graph, GraphNode node, Vector3 point)
    {
        var position = (Vector3)node.position;
        float half = graph is GridGraph grid ? grid.nodeSize * 0.5f : 0f;
        return new Vector3(Mathf.Clamp(point.x, position.x - half, position.x + half), position.y, Mathf.Clamp(point.z, position.z - half, position.z + half));
    }
}
