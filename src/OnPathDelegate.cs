/*
 * Callback type receiving a Pathfinding Path, with no return value.
 */
using Pathfinding;

public delegate void OnPathDelegate(Path p);
