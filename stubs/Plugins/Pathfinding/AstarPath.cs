// Stand-in for AstarPath (A* Pathfinding Project): holds the graphs, scans them and applies graph updates at once.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData astarData = new AstarData();
    public bool showNavGraphs = true;
    public float maxNearestNodeDistance = 100f;

    public NavGraph[] graphs => astarData.graphs;

    /// <summary>
    /// Always scans here; the real AstarPath scans on Awake only when scanOnStartup is set.
    /// </summary>
    private void Awake()
    {
        active = this;
        Scan();
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    public void Scan()
    {
        foreach (var graph in graphs)
        {
            graph?.Scan();
        }
        FloodFill();
    }

    public void UpdateGraphs(Bounds bounds)
    {
        foreach (var graph in graphs)
        {
            graph?.UpdateArea(bounds);
        }
        FloodFill();
    }

    internal void FloodFill()
    {
        uint area = 1;
        foreach (var graph in graphs)
        {
            if (graph != null)
            {
                area = graph.FloodFill(area);
            }
        }
    }
}
