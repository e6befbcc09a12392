using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a thrown item and settles its single hit. Detection and aura volumes are skipped because
/// they are sensing triggers, not bodies.
/// </summary>
public class ThrowTrigger : MonoBehaviour
{
    private ObjectModel attacker;
    private ItemModel item;
    private SimpleRotation viewRotator;
    public List<string> tags = new List<string>() { "Player", "Enemy" };

    /// <summary>
    /// Must be called before the item can touch anything, since Hit reads both the attacker and the
    /// item.
    /// </summary>
    public void SetSender(ObjectModel attacker,ItemModel item)
    {
        this.attacker = attacker;
        this.item = item;
    }

    void Start()
    {
        // The spinning visual is optional. With no SimpleRotation child, the throw simply does not
        // spin.
        viewRotator = GetComponentInChildren<SimpleRotation>();
        if (viewRotator != null)
        {
            viewRotator.SetActive(true);
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Solid contacts pass true so Hit can tell a real impact from an overlap with a trigger.
        Hit(collision.transform, true);
    }
    
    public void OnTriggerEnter(Collider other)
    {
        Hit(other.transform, false);
    }

    void Hit(Transform other,bool isCollision)
    {
        var detection = other.GetComponent<AIDetection>();
        if (detection != null)
        {
            return;
        }

        var detectionPlayer = other.GetComponent<PlayerDetection>();
        if (detectionPlayer != null)
        {
            return;
        }

        var aura = other.GetComponent<EffectAura>();
        if (aura != null)
        {
            return;
        }

        // Searches upward so a hit on a child collider resolves to the model that owns it.
        var o = other.GetComponentInParent<ObjectModel>();

        if (o != null)
        {
            // The thrower and other items never count as a target.
            if (o == attacker || o is IItemModel)
            {
                return;
            }
        }
        
        // Hitting something without a model still costs durability: throwDbFailCost for weapons,
        // otherwise 1.
        if (o == null)
        {
            if (item != null)
            {
                item.OnThrowHit(Weapon.Has(item.id) ? Weapon.Info(item.id).throwDbFailCost : 1f);
            }
            DestroyItem();
            return;
        }

        bool friendlyFiredOn = false;
        if(MultiplayerManager.instance != null)
        {
            // When friendly fire is off, a player can't hurt another player.
            friendlyFiredOn = (o is Player && attacker is Player) && !MultiplayerManager.instance.friendlyFire;
        }
        //  Ignore us, or we hit ourselves (Only if not collision, because collision might hit a wall or something behind the enemy).
        if ((attacker && (attacker == o || (!isCollision && o == null))) || friendlyFiredOn)
        {
            return;
        }

        // Only the local owner of the item deals damage and charges throwDbCost, so a hit is
        // applied once.
        if (o != null && tags.Contains(other.tag) && !o.isDead && item.isLocal)
        {
            item.OnThrowHit(Weapon.Has(item.id) ? Weapon.Info(item.id).throwDbCost : 1f);
            attacker.ThrowHit(o,item);
        }
       
        // Any contact that gets past the filters above ends the throw, whether or not damage was
        // dealt.
        DestroyItem();
    }

    void DestroyItem()
    {
        // Nothing to do without an associated item
        if (item == null)
        {
            return;
        }

        // Remove instantly if it has no health
        if (item.Item.health <= 0)
        {
            // An item with no health left is removed at once, without stopping the spin first.
            item.Remove();
            return;
        }

        // Stop the rotation and destroy the throw script.
        if (viewRotator != null)
        {
            viewRotator.SetActive(false);
        }
        // Removing this component stops any later contacts from being handled. The item itself
        // stays unless it is flagged for removal.
        Destroy(this);

        // We want to remove the item
        if (item.removeOnThrowHit)
        {
            Debug.Log("Removing thrown item " + item);
            item.Remove();
        }
    }
}
