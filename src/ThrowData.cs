using UnityEngine;

/// <summary>
/// A thrown item: the server fills uid when it creates the object, then every peer throws it.
/// </summary>
public struct ThrowData
{
    public uint senderUid;
    public PlayerCharacter owner;
    public uint uid;
    public string id;
    public float health;
    public int count;
    public Vector3 position;
    public Vector3 force;
    public bool isAttack;
    public Vector3 rotaion;
}
