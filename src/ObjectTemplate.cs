using System;
using UnityEngine;

/// <summary>
/// Serialised entry: an object id and its place relative to the tile.
/// </summary>
[Serializable]
public class ObjectTemplate
{
    public string id;
    public Vector3 localPosition;
    public Vector3 localEulerAngles;
}
