/*
 * Callback type receiving a NavGraph, with no return value.
 */
using Pathfinding;

public delegate void OnGraphDelegate(NavGraph graph);
