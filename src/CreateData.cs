using UnityEngine;

/// <summary>
/// A new object record sent to the other peers; the prefab is named by its id hash.
/// </summary>
public struct CreateData
{
    public uint uid;
    public PlayerCharacter owner;
    public int idHash;
    public Vector3 position;
    public Vector3 eulerAngles;
    public float health;
    public int param;
}
