/*
 * Turns a trigger collider into a damage check that lands at most one hit per swing. Active opens
 * or closes the collider and clears the list of targets already struck. OnTriggerEnter filters
 * what entered, closes the swing on the first valid target and asks the parent Actor to apply the
 * hit. If that kills the target, it records analytics and, for the local player, achievement
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackTrigger : MonoBehaviour
{
    protected Actor attacker;
    protected Collider coll;
    protected bool isActive;
    protected ItemModel item;
    private bool isStrong;
    protected List<ObjectModel> recievers = new List<ObjectModel>();

    protected virtual void Start()
    {
        attacker = GetComponentInParent<Actor>();
        coll = GetComponent<Collider>();
        item = GetComponent<ItemModel>();
        // Starts closed, so the collider only fires after a call to Active(true).
        Active(false, false);
    }

    public virtual void Active(bool active, bool strong = false)
    {
        isActive = active;
        coll.enabled = active;
        isStrong = strong;
        // Clearing here lets the same target be struck again on the next activation.
        recievers.Clear();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isActive)
        {
            return;
        }

        // detection and aura colliders never take hits
        if (other.GetComponent<AIDetection>() != null
            || other.GetComponent<PlayerDetection>() != null
            || other.GetComponent<EffectAura>() != null)
        {
            return;
        }

        // Searching the parents finds the ObjectModel even when the collider that entered sits on
        // a child object.
        ObjectModel target = other.GetComponentInParent<ObjectModel>();
        // Items and buildables only take hits when they are on the Enemy layer; dead targets and
        // the attacker itself are skipped.
        if (target == null
            || recievers.Contains(target)
            || target == attacker
            || target.isDead
            || (target is IItemModel && !target.IsLayer("Enemy"))
            || (target is Buildable && !target.IsLayer("Enemy")))
        {
            return;
        }

        // The swing closes before the remote, inactive-creature and friendly-fire checks, so a hit
        // those checks block still uses up this activation.
        isActive = false;
        coll.enabled = false;

        bool remoteAttacker = attacker is Player && !(attacker as Player).isLocal;
        bool friendlyHit = false;
        // Friendly fire is only checked when a MultiplayerManager exists; without one,
        // Player-on-Player hits go through.
        if (MultiplayerManager.instance != null)
        {
            friendlyHit = target is Player && attacker is Player && !MultiplayerManager.instance.friendlyFire;
        }
        bool inactiveCreature = attacker is Creature && !(attacker as Creature).active;
        if (remoteAttacker || inactiveCreature || friendlyHit)
        {
            return;
        }

        // The third argument is true when this trigger carries an ItemModel whose id is not
        // HandStone.
        attacker.Hit(target, transform.position, item != null && item.id != "HandStone", isStrong);
        recievers.Add(target);

        if (!target.isDead)
        {
            return;
        }

        if (target.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            MainAnalytic.KilledPlayer();
        }

        if (target.CompareTag("Enemy"))
        {
            MainAnalytic.KilledMonster(target.id);
            Player player = attacker as Player;
            if (player != null && player.Equals(Player.local))
            {
                IncreaseAchievementCounterById(target.id);
            }
        }
    }

    /// <summary>
    /// Each known animal id raises AnimalsKilled, and wolves, wolf leaders and mutants also raise
    /// their own counter; zombie ids raise only ZombiesKilled, and any other id is logged as an
    /// error.
    /// </summary>
    private void IncreaseAchievementCounterById(string id)
    {
        switch (id)
        {
            case "WolfLeader":
                SteamAchievements.WolfLeadersKilled++;
                SteamAchievements.AnimalsKilled++;
                break;
            case "Wolf":
            case "Wolf2":
                SteamAchievements.WolfsKilled++;
                SteamAchievements.AnimalsKilled++;
                break;
            case "WolfMutant":
                SteamAchievements.WolfMutantsKilled++;
                SteamAchievements.AnimalsKilled++;
                break;
            case "BearMutant":
                SteamAchievements.BearMutantsKilled++;
                SteamAchievements.AnimalsKilled++;
                break;
            case "Bear":
            case "Rabbit":
            case "Deer":
            case "Deer2":
            case "Boar":
                SteamAchievements.AnimalsKilled++;
                break;
            case "HubMutant":
            case "Mutant":
            case "FirstZombie":
            case "SecondZombie":
            case "WomanZombie":
                SteamAchievements.ZombiesKilled++;
                break;
            default:
                Debug.LogError("Unknown enemy id: " + id);
                break;
        }
    }
}
