using UnityEngine;

/// <summary>
/// A creature's move from one tile to another.
/// </summary>
public struct LocalTransformInfo
{
    public Vector3 globalPosition;
    public Index prevTilePos;
    public Index currTilePos;
}
