/*
 * Switches A* pathfinding between ground, underground and laboratory grid graphs, each picked by
 * its index in the active graph list. Awake registers the static instance and selects the ground
 * graph. Start gives the first graph a finer node size and rescans, but only when that graph is a
 * GridGraph. Underground and Labaratory move their graph's center using a downward raycast, then
 * call Enable, which records the current id and switches the local player's grid movers on or off.
 * Grid, GetNearest, GetInBounds and Offset all read the graph chosen most recently, so they depend
 * on Awake having run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AIGrid : MonoBehaviour
{
    private const float c_GroundGraphResolutionOnStartup = 0.8f;
    public static AIGrid instance;
    public int groundId;
    public int undergroundId = 1;
    public int labaratoryId = 2;
    public LayerMask attackBlockLayer;
    public LayerMask sprintBlockLayer;
    private int currentId;
    private float undergroundOffset = 1.2f;

    private List<GraphNode> taken;

    private WaitForSeconds waitUpdate = new WaitForSeconds(0.5f);

    void Awake()
    {
        instance = this;
        currentId = groundId;
        taken = new List<GraphNode>();
    }

    void Start()
    {
        GroundGraphStartup();
    }

    private void GroundGraphStartup()
    {
        try
        {
            var baseGraph = AstarPath.active.graphs[0];
            if (!(baseGraph is GridGraph))
            {
                return;
            }
            var groundGraph = (GridGraph)AstarPath.active.graphs[0];

            // A smaller node size gives a finer grid. Scan rebuilds the nodes at the new size.
            groundGraph.nodeSize = c_GroundGraphResolutionOnStartup;

            AstarPath.active.Scan();
        }
        catch (Exception ex)
        {
            // Any failure during startup is logged and swallowed, so the scene keeps running with
            // the graph as it was.
            Debug.LogError(ex.Message);
        }
        
    }


    public static void Underground(Vector3 destination, bool forceUpdate = false)
    {
        var graphs = AstarPath.active.astarData.graphs;

        var grid = graphs[instance.undergroundId] as GridGraph;

        var center = grid.center;

        RaycastHit hit;

        Physics.Raycast(destination, Vector3.down, out hit, Mathf.Infinity, LayerMask.GetMask("Underground"));

        // Only the height of the center changes: it is set the offset (1.2 by default) above the
        // first Underground-layer surface below destination.
        center.y = hit.point.y + instance.undergroundOffset;

        grid.center = center;

        Enable(instance.undergroundId, forceUpdate);
    }

    public static void Labaratory(Vector3 destination, bool forceUpdate = false)
    {
        var graphs = AstarPath.active.astarData.graphs;

        var grid = graphs[instance.labaratoryId] as GridGraph;

        RaycastHit hit;

        Physics.Raycast(destination, Vector3.down, out hit, Mathf.Infinity, LayerMask.GetMask("Ground"));
        // The center first takes the ground hit point, then its height is forced to -1, so only
        // the horizontal position follows the hit.
        grid.center = hit.point;
        var center = grid.center;
        center.y = -1;
        grid.center = center;
        Enable(instance.labaratoryId, forceUpdate);
    }

    public static void Ground(bool forceUpdate = false)
    {
        // Enable reads Player.local's movers, so Ground does nothing when there is no local
        // player.
        if (!Player.local)
        {
            return;
        }

        Enable(instance.groundId, forceUpdate);
    }

    static void Enable(int id, bool forceUpdate)
    {
        instance.currentId = id;

        var movers = Player.local.GetComponents<ProceduralGridMover>();

        foreach(var mover in movers)
        {
            // Id 2 enables every mover whatever its graph. For example, Enable(2) turns on movers
            // for graphs 0, 1 and 2, while Enable(1) turns on only the movers for graph 1.
            if(mover.graphId == id || id == 2)
            {
                mover.enabled = true;
                mover.UpdateGraph();

                if (forceUpdate)
                {
                    // One coroutine starts for each enabled mover, and each one rescans every
                    // graph after half a second.
                    instance.StartCoroutine(instance.ForceUpdating());
                }
            }
            else
            {
                mover.enabled = false;
            }
        }
    }

    IEnumerator ForceUpdating()
    {
        yield return waitUpdate;
        AstarPath.active.Scan();
    }

    public static GridGraph Grid()
    {
        return AstarPath.active.astarData.graphs[instance.currentId] as GridGraph;
    }

    public static GraphNode GetNearest(Vector3 position)
    {
        return Grid().GetNearest(position).node;
    }

    public static List<GraphNode> GetInBounds(Vector3 position, float size)
    {
        return Grid().GetNodesInArea(new Bounds(position, Vector3.one * size));
    }

    public static float Offset()
    {
        // Returns 1.2 (by default) only while the underground graph is current, and 0 otherwise.
        return instance.currentId != instance.undergroundId ? 0 : instance.undergroundOffset;
    }

    public static LayerMask Mask(bool isAttack)
    {
        return isAttack ? instance.attackBlockLayer : instance.sprintBlockLayer;
    }
}
