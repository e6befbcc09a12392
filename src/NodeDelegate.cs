/*
 * Callback type taking one Pathfinding GraphNode and returning nothing.
 */
using Pathfinding;

public delegate void NodeDelegate(GraphNode node);
