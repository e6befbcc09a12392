// Stand-in for ProceduralGridMover (A* Pathfinding Project): keeps a grid graph centred on its target and rescans it.
using Pathfinding;
using UnityEngine;

public class ProceduralGridMover : MonoBehaviour
{
    public float updateDistance = 10;
    public Transform target;
    public int graphId;

    private GridGraph Graph
    {
        get
        {
            var astar = AstarPath.active;
            return astar != null && graphId >= 0 && graphId < astar.graphs.Length ? astar.graphs[graphId] as GridGraph : null;
        }
    }

    private void Update()
    {
        var graph = Graph;
        if (graph == null)
        {
            return;
        }
        Vector3 offset = (target != null ? target.position : transform.position) - graph.center;
        offset.y = 0;
        if (offset.magnitude > updateDistance * graph.nodeSize)
        {
            UpdateGraph();
        }
    }

    public void UpdateGraph()
    {
        var graph = Graph;
        if (graph == null)
        {
            return;
        }
        // The centre moves by whole nodes, so the grid stays aligned with itself.
        Vector3 position = target != null ? target.position : transform.position;
        Vector3 center = graph.center;
        center.x += Mathf.Round((position.x - center.x) / graph.nodeSize) * graph.nodeSize;
        center.z += Mathf.Round((position.z - center.z) / graph.nodeSize) * graph.nodeSize;
        graph.center = center;
        graph.Scan();
        AstarPath.active.FloodFill();
    }
}
