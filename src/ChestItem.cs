/*
 * Serializable chest slot that stores an item as a hash of its prefab id, plus a count and health.
 * The id property converts through Prefab in both directions, and a zero hash marks the slot
 * empty.
 */
using System;
using UnityEngine;

[Serializable]
public struct ChestItem
{
    public int idHash;
    public int count;
    public float health;

    public string id
    {
        get
        {
            return idHash == 0 ? String.Empty : Prefab.GetId(idHash);
        }
        set
        {
            idHash = Prefab.GetHash(value);
        }
    }

    public bool isEmpty
    {
        get
        {
            return idHash == 0;
        }
    }

    public override string ToString()
    {
        return "ID: " + id + " COUNT: " + count+ " HP: " + health;
    }
}
