/*
 * Holds the saved identity of a placed building and the runtime behaviour of buildings. A building
 * that is local or shared stays on its own layer; any other building is moved to Default. When a
 * save is active, loading waits until the player has loaded before choosing the layer. Sharing,
 * shelter smoke and map markers are mirrored through WorldSync and the map controller. Packing up
 * removes the building and may complete a tutorial step.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class BuildingInfo
{
    public uint uid;
    public string id;
    public int level;
    public bool isShared = false;
    public PlayerCharacter owner;

    public bool isPacked
    {
        get
        {
            // A building counts as packed when no object data exists under its uid.
            return !ObjectData.Exists(uid);
        }
    }

    public override string ToString()
    {
        return "UID: " + uid + " ID: " + id + " LVL: " + level + " SHARED: " + isShared + " OWNER: " + owner;
    }
}

public class Building : Buildable
{
    public delegate void Delegate(Building building);

    public Sprite[] images;
    public bool isShared = false;
    public Sprite icon; 

    public int slots;
    public int slotsPerLevel;

    public BuildingWindow windowPrefab;

    private ParticleSystem dust;
    private int allowLayer;
    private int denyLayer;
    private bool isSmokeVisible;

    public Inventory inventory
    {
        get;
        private set;
    }

    public string effectId
    {
        get
        {
            return "Building" + level;
        }
    }

    public Sprite image
    {
        get
        {
            return images[index];
        }
    }

    public bool hasSkills
    {
        get
        {
            // True when any skill tree has the same id as this building.
            return SkillSystem.instance.trees.Any(t => t.id == id);
        }
    }

    public bool canEnter
    {
        get
        {
            // Only these two ids can be entered, and CanUpgrade allows them whatever the base rule
            // says.
            return id == "Shelter" || id == "Workshop";
        }
    }

    public void SetShared(bool state)
    {
        isShared = state;
        // The shared flag is kept in three places: this component, its object data and the synced
        // world state.
        data.isShared = isShared;
        WorldSync.SetShared(uid, isShared);
    }

    protected override void Awake()
    {
        base.Awake();

        inventory = GetComponent<Inventory>();

        if (inventory != null)
        {
            // The inventory size comes from the slots field.
            inventory.size = slots;
        }

        if (transform.Find("Dust") != null)
        {
            dust = transform.Find("Dust").GetComponentInChildren<ParticleSystem>();
        }

        allowLayer = gameObject.layer;
        // Buildings that are neither local nor shared are moved to Default, and Load and Create
        // switch them back when that changes.
        denyLayer = LayerMask.NameToLayer("Default");
    }

    public override void Load(ObjectData data)
    {
        base.Load(data);

        // Shelter keeps its field value instead of the saved shared flag.
        if (id != "Shelter")
        {
            isShared = data.isShared;
        }

        // With an active save the layer choice waits for the player-loaded callback; otherwise it
        // runs at once.
        Action f = () =>
        {
            if (isShared == true || isLocal == true)
            {
                gameObject.layer = allowLayer;
            }
            else
            {
                gameObject.layer = denyLayer;
                if (MultiplayerManager.instance)
                {
                    // For a foreign building in multiplayer, smoke follows whether its uid is in
                    // the synced smoke set.
                    Smoke(WorldSync.shelterSmokes.Contains(uid));
                }
            }
        };

        if (Save.current != null)
        {
            Save.current.OnPlayerLoaded(f);
        }
        else
        {
            f();
        }
    }

    public override void Create(PlayerCharacter owner = PlayerCharacter.None)
    {
        base.Create(owner);

        if (isShared == true || isLocal == true)
        {
            gameObject.layer = allowLayer;
        }
        else
        {
            gameObject.layer = denyLayer;
        }
    }

    public override bool CanUpgrade()
    {
        return canEnter || base.CanUpgrade();
    }

    public void Smoke(bool visible)
    {
        isSmokeVisible = visible;

        if (isLocal)
        {
            // Only the local owner sends the smoke state to the world sync.
            WorldSync.SetShelterSmoke(uid, visible);
        }

        // Uses the first particle system under current; without one, only the flag and the sync
        // change.
        var smoke = current.GetComponentInChildren<ParticleSystem>();

        if (smoke == null)
        {
            return;
        }

        if (visible)
        {
            smoke.Play();
        }
        else
        {
            smoke.Stop();
        }
    }

    public override IEnumerator Construction()
    {
        if (dust != null)
        {
            dust.Play();
        }
       
        yield return base.Construction();
    }

    protected override void Constructed()
    {
        // A map marker is added for the player's own buildings and for shared ones except
        // Workshop.
        if (isLocal || (isShared == true && id != "Workshop"))
        {
            Singleton<WildMap.MapController>.GetInstance().AddBuilding(uid);
        }

        base.Constructed();
    }

    public void Packup()
    {
        sound.Play(SoundType.Packup, 10f);

        // A solid area rebuilds the pathfinding graph over its bounds; trigger areas skip this.
        if (!area.isTrigger)
        {
            AstarPath.active.UpdateGraphs(area.bounds);
        }

        Debug.Log("Packing up building");
        Remove();

        // tutorial
        if(Player.local != null)
        {
            var buildings = Player.local.buildings;
            var shelter = buildings.GetShelter();
            var workshop = buildings.GetWorkshop();
            bool hasShelterAndWorkshop = shelter != null && workshop != null;
            if(hasShelterAndWorkshop)
            {
                // The step completes only once both shelter and workshop are packed, not when just
                // one is.
                bool shelterAndWorkshopPacked = shelter.isPacked && workshop.isPacked;
                if(shelterAndWorkshopPacked)
                {
                    TutorialHintSystem.Instance.PackupBuildingsStep.Complete();
                }
            }
        }        
    }
}
