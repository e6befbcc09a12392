using UnityEngine;

/// <summary>
/// Something in the world a player can use by clicking it or with an item in hand. The base checks
/// only that the player is alive and within usableDistance.
/// </summary>
public abstract class Usable : MonoBehaviour
{
    public float usableDistance = 3f;
    public Vector3 transformOffset;
    public Vector3 offsetPosition;

    /// <summary>
    /// Where the player stood before a use that moves them, so they can be put back.
    /// </summary>
    protected Vector3 lastPosition;

    public virtual bool CanBeUsedBy(Player sender)
    {
        return sender != null && !sender.isDead
            && Vector3.Distance(sender.transform.position, transform.position) <= usableDistance;
    }

    public virtual bool Use(Player sender)
    {
        return CanBeUsedBy(sender);
    }

    /// <summary>
    /// Use with the item held in the active slot; without an item-specific use it is a plain use.
    /// </summary>
    public virtual bool Use(Player sender, string itemId)
    {
        return Use(sender);
    }

    public virtual bool OnPointerFocus(Player sender)
    {
        return false;
    }

    /// <summary>
    /// True when a Default or Underground object lies between the player's head and this object,
    /// closer than the first Usable hit along the ray.
    /// </summary>
    protected bool CheckWalls(Player sender)
    {
        int layerMask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Underground");
        int usableMask = 1 << LayerMask.NameToLayer("Usable");
        Vector3 from = new Vector3(sender.position.x, sender.position.y + 2f, sender.position.z);
        Vector3 vector = transform.position - from;
        float magnitude = vector.magnitude;
        Vector3 direction = vector / magnitude;
        RaycastHit wallHit;
        RaycastHit usableHit;
        if (Physics.Raycast(from, direction, out wallHit, magnitude, layerMask)
            && Physics.Raycast(from, direction, out usableHit, magnitude, usableMask)
            && wallHit.distance < usableHit.distance)
        {
            Debug.LogWarning("Can't use " + name + ": something is in the way");
            return true;
        }
        return false;
    }
}
