using System.Collections;
using UnityEngine;

/// <summary>
/// A fire. While it burns, an item put on it roasts for its BurningSystem time and is then thrown
/// out as "Roasted" + id. Fuel relights a fire that went out. The saved param is 1 while out.
/// </summary>
public class Burner : Building
{
    private const string ROASTED_PREFIX = "Roasted";

    [SerializeField] private string fuelId = "Wood";

    public bool IsBurning { get; private set; }

    public override void Create(PlayerCharacter owner = PlayerCharacter.None)
    {
        base.Create(owner);
        SetBurning(true);
    }

    public override void Load(ObjectData data)
    {
        bool burning = data.param <= 0;
        base.Load(data);
        SetBurning(burning);
    }

    /// <summary>
    /// Puts the local player's item on the fire: fuel lights it, a roastable item roasts on it.
    /// Anything else is refused.
    /// </summary>
    public void Roast(string itemId)
    {
        var player = Player.local;
        if (itemId == fuelId)
        {
            if (!IsBurning)
            {
                player.inventory.Remove(itemId, 1);
                Fire(true);
            }
            return;
        }
        if (!IsBurning || !BurningSystem.instance.burneds.ContainsKey(itemId))
        {
            return;
        }
        player.inventory.Remove(itemId, 1);
        StartCoroutine(Roasting(itemId, BurningSystem.instance.burneds[itemId].duration));
    }

    private IEnumerator Roasting(string itemId, float duration)
    {
        yield return new WaitForSeconds(duration);
        var direction = Random.insideUnitSphere * 0.1f;
        direction.y = 0.2f;
        ItemModel.Throw(new Item(ROASTED_PREFIX + itemId), Vector3.up, direction, this);
        QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.Roast, itemId);
    }

    public void Fire(bool sync)
    {
        SetBurning(true);
        if (sync && WorldSync.sync != null)
        {
            WorldSync.sync.CallCmd_Fire(uid);
        }
    }

    /// <summary>
    /// Puts the fire out; whatever was roasting on it is lost.
    /// </summary>
    public void Extinguish(bool sync)
    {
        StopAllCoroutines();
        SetBurning(false);
        if (sync && WorldSync.sync != null)
        {
            WorldSync.sync.CallCmd_Extinguish(uid);
        }
    }

    private void SetBurning(bool burning)
    {
        IsBurning = burning;
        if (data != null)
        {
            data.param = burning ? 0 : 1;
        }
        foreach (var particle in GetComponentsInChildren<ParticleSystem>(true))
        {
            if (burning)
                particle.Play();
            else
                particle.Stop();
        }
        foreach (var fireLight in GetComponentsInChildren<Light>(true))
        {
            fireLight.enabled = burning;
        }
    }
}
