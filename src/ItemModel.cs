/*
 * A world item object that lazily builds its Item from its ObjectData, gives child renderers
 * rim-light shining, and moves thrown items with physics. The public static Throw works out a
 * world position and rotation and sends a ThrowData to WorldSync.ThrowRequest. ThrowRequest makes
 * a new ObjectData and writes its uid into the data before passing it to WorldSync.ThrowUpdate.
 * ThrowUpdate looks up the spawned model, copies health and count onto its item and calls the
 * private Throw, which starts a coroutine that tracks the body until it rests, then freezes it,
 * records and syncs its pose and redoes the shining setup. ItemModelProxy exposes the same item
 * interface from serialized fields on a plain ObjectModel.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemModel: ObjectModel, ICheckable, IItemModel
{

    /// <summary>
    /// Built on first read through LoadItem; later reads return the cached object until Load
    /// rebuilds it.
    /// </summary>
    public Item item
    {
        get
        {
            if (_item == null)
            {
                LoadItem();
            }
            return _item;
        }
    }

    public ItemType type;
    public Sprite icon;
    public int max;
    public bool fireuse;
    [SerializeField]
    [Header("Only items with type 'Quest' items shining by default on start")]
    bool forceRimShining = false;
    public bool removeOnThrowHit;

    private WaitForSeconds waitUpdate = new WaitForSeconds(1.0f);

    private Item _item;

    private Rigidbody body;
    private TrailRenderer trail;

    protected List<RimLightShining> rimLights;

    public string Id { get { return id; } }
    public int Max { get { return max; } }
    public uint Uid { get { return uid; } }

    public Item Item { get { return item; } }
    public ObjectModel Model { get { return this; } }

    public int dropCount = 1;

    /// <summary>
    /// Starts as one unit of id; with data present, a param of 0 or below still gives count 1
    /// (param 5 gives 5, param 0 gives 1) and health is taken from data. Any previous _item is
    /// discarded.
    /// </summary>
    void LoadItem()
    { 
        _item = new Item(id, 1);
        if(data != null)
        {
            _item.count = data.param <= 0 ? 1 : data.param;
            _item.health = data.health;
        }
    }

    void OnEnable()
    {
        // Runs on every enable, so the rim light list is rebuilt each time the object is enabled.
        InitializeShining();
    }

    /// <summary>
    /// Clent check the data
    /// </summary>
    public bool Check()
    {
        if (icon == null)
        {
            Debug.LogError("No icon!", this);
            return false;
        }
        else
        {
            return true;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        body = GetComponent<Rigidbody>();
        trail = GetComponent<TrailRenderer>();
    }

    void InitializeShining()
    {
        rimLights = new List<RimLightShining>();
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            // Adds a RimLightShining only to child renderers that lack one, are not particle
            // renderers and are not on this object itself; renderers that already carry one from
            // an earlier call are not put back into rimLights.
            if (renderer.GetComponent<RimLightShining>() == null && !(renderer is ParticleSystemRenderer) && renderer.gameObject != gameObject)
            {
                rimLights.Add(renderer.gameObject.AddComponent<RimLightShining>());
            }
            // Any Shining component found on a renderer, including one on this object, is switched
            // off.
            Shining _shining = renderer.GetComponent<Shining>();
            if (_shining != null)
            {
                _shining.enabled = false;
            }
        }
        // Rim lights are played only for Quest items or when forceRimShining is set; otherwise
        // they are added but not played.
        if (item.type == ItemType.Quest || forceRimShining)
        {
            foreach (RimLightShining rims in rimLights)
            {
                rims.Play();
            }
        }
    }

    public override void Create(PlayerCharacter owner = PlayerCharacter.None)
    {
        base.Create(owner);
    }

    /// <summary>
    /// Editor reset defaults: max of one and an icon loaded from Resources under Textures/Items,
    /// named by the id.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();
        max = 1;
        icon = Resources.Load<Sprite>("Textures/Items/" + id);
    }

    public static void Throw(Item item, Vector3 offset, Vector3 force, ObjectModel sender, bool isAttack = false, bool absolutePosition = false)
    {
        // Owner comes from the sender, or PlayerCharacter.None when there is no sender.
        Throw(item, offset, force, sender, sender == null ? PlayerCharacter.None : sender.owner, isAttack, absolutePosition);
    }

    /// <summary>
    /// The world object itself is created later by ThrowRequest and ThrowUpdate through WorldSync,
    /// which also assigns its uid.
    /// </summary>
    public static void Throw(Item item, Vector3 offset, Vector3 force, ObjectModel sender, PlayerCharacter owner, bool isAttack = false, bool absolutePosition = false, Vector3? initialRotation = null)
    {
        // Offset is a world position when absolutePosition is set or there is no sender; otherwise
        // it is added to the sender's position, e.g. a sender at (10,0,5) with offset (0,1,0)
        // gives (10,1,5).
        Vector3 position = absolutePosition || sender == null ? offset : sender.transform.position + offset;


        Vector3 initialRotationClamped;
        // Without an explicit rotation the item is turned to face along the force direction,
        // stored as Euler angles.
        if (initialRotation == null)
        {
            Quaternion rotation = Quaternion.LookRotation(force);
            initialRotationClamped = rotation.eulerAngles;
        } else
        {
            initialRotationClamped = (Vector3) initialRotation;
        }
        
        // uid stays 0 here and is filled in by ThrowRequest; a missing sender is sent as -1 cast
        // to uint, which is 4294967295.
        WorldSync.ThrowRequest(new ThrowData()
        {
            senderUid = (uint)(sender != null ? (int)sender.uid : -1),
            owner = owner,
            uid = 0,
            id = item.id,
            count = item.count,
            health = item.health,
            position = position,
            force = force,
            isAttack = isAttack,
            rotaion = initialRotationClamped
        });
    }

    public static void ThrowRequest(ThrowData data)
    {
        ObjectData senderData = ObjectData.Get(data.senderUid);

        Vector3 rotation = data.rotaion;

        // The new ObjectData carries the item's id, pose, owner, health and count; its uid is
        // copied into the message so ThrowUpdate can find the spawned object.
        ObjectData throwData = new ObjectData(data.id, data.position, rotation, data.owner, 0, null, true, data.health, data.count);
        data.uid = throwData.uid;
        WorldSync.ThrowUpdate(data);
    }

    public static void ThrowUpdate(ThrowData t)
    {
        var senderData = ObjectData.Get(t.senderUid);
        var throwedData = ObjectData.Get(t.uid);
        // Nothing happens when the thrown object or its model is not present here.
        if (throwedData == null || throwedData.model == null)
        {
            return;
        }
        var iModel = throwedData.model as ItemModel;
        // Health and count are set from the message before throwing, so the thrown object matches
        // the item that was thrown.
        iModel.item.health = t.health;
        iModel.item.count = t.count;
        iModel.Throw(t.force, senderData == null ? null : senderData.model, t.isAttack);
    }

    private void Throw(Vector3 force, ObjectModel sender = null, bool isAttack = false)
    {
        // An attack throw with a sender gets a ThrowTrigger tied to that sender; an attack throw
        // without one only logs an error and still flies as a plain throw.
        if (sender == null)
        {
            if (isAttack)
            {
                Debug.LogError("Throw with isAttack and null sender");
            }
        }
        else if(isAttack)
        {
            ThrowTrigger trigger = this.gameObject.AddComponent<ThrowTrigger>();
            trigger.SetSender(sender, this);
        }
        // Velocity is cleared and the body made non-kinematic so only this force drives it; force
        // is scaled by 1000, so (0, 0.5, 1) becomes (0, 500, 1000).
        body.velocity = Vector3.zero;
        body.isKinematic = false;
        body.AddForce(force * 1000);
        if (trail != null)
        {
            // Clearing drops trail points left from the item's earlier position before the trail
            // is shown again.
            trail.Clear();
            trail.enabled = true;
        }
        StartCoroutine(CheckingPosition());
    }

    IEnumerator CheckingPosition()
    {
        // Waits one second first so the body has started moving before IsSleeping is checked.
        yield return waitUpdate;
        while (!body.IsSleeping())
        {
            // While the body moves, the stored position is refreshed every 0.1 seconds.
            data.Move(position);
            var iTile = World.current.GetClosestTile(Tile.GetIndex(position));
            // Stops early over a missing or unloaded tile and freezes the item where it is,
            // without waiting for it to come to rest.
            if (iTile == null || iTile.state == TileState.Unloaded)
            {
                break;
            }
            yield return YieldContainer.Get(0.1f);
        }
        // Once at rest or stopped early, the body is frozen, its final position and angles are
        // stored and, in multiplayer, sent with MoveItem.
        body.isKinematic = true;
        if (trail != null)
        {
            trail.enabled = false;
        }
        data.Move(position);
        data.Angles(transform.eulerAngles);

        if (MultiplayerManager.instance)
        {
            WorldSync.MoveItem(uid, position, transform.eulerAngles);
        }
        // Shining is set up again for the landed item; only renderers without a rim light get a
        // new one.
        InitializeShining();

        var lights = ComponentHelper.FindComponentsInGameObject<Light>(gameObject, ComponentHelper.SeekPriority.Child);
        // Child lights rise 0.2 units over 0.4 seconds: each frame moves them by 0.2 times
        // deltaTime / 0.4, about 0.0083 per frame at 60 frames per second, adding up to roughly
        // 0.2.
        float div = 0.4f;
        float startTime = Time.time;
        float endTime = startTime + div;
        while (Time.time < endTime)
        {
            yield return new WaitForEndOfFrame();
            foreach (var l in lights)
            {
                l.transform.position += new Vector3(0, 0.2f, 0) * (Time.deltaTime / div);
            }
        }
        yield break;
    }

    /// <summary>
    /// Loaded items start kinematic so they stay where the data puts them, and the item is rebuilt
    /// from the new data.
    /// </summary>
    public override void Load(ObjectData data)
    {
        base.Load(data);
        body.isKinematic = true;
        LoadItem();
    }

    void Remove(bool playParticles)
    {
        // Hit particles are emitted only when asked for and never for RadCan; the base removal
        // runs in every case. Pickup and Eat skip particles, while the public Remove plays them.
        if (item.id != "RadCan")
        {
            if (playParticles)
                HitParticles.Emit(id, position);
        }
        base.Remove();
    }

    public void Pickup()
    {
        Remove(false);
    }

    public void Eat()
    {
        Remove(false);
    }

    public override void Remove()
    {
        Remove(true);
    }

    public void OnThrowHit(float value = 1)
    {
        // Subtracts value from the item's health (3 with a hit of 1 gives 2) and mirrors the
        // result into data.health so it stays with the object's data.
        var item = this.Item;
        item.health -= value;
        data.health = this.Item.health;
    }
}

/// <summary>
/// ItemModel that initiated by serialized item fields
/// </summary>
[RequireComponent(typeof(ObjectModel))]
public class ItemModelProxy : MonoBehaviour, IItemModel
{
    private ObjectModel _model;

    [SerializeField]
    private string itemId;

    [SerializeField]
    private int itemCount;

    [SerializeField]
    private float itemHealth;

    private Item _item;

    public Item Item { 
        get {
            // Built once from the serialized fields; unlike ItemModel, a count of 0 is kept as 0.
            if(_item == null)
            {
                _item = new Item(itemId, 1);
                _item.count = itemCount;
                _item.health = itemHealth;
            }
            return _item;   
        }    
    }

    public string Id { get { return itemId; } }
    public uint Uid { get { return Model.uid; } }
    /// <summary>
    /// Max comes from the Item, not from a serialized field as in ItemModel.
    /// </summary>
    public int Max { get { return Item.max; } }
    /// <summary>
    /// The ObjectModel lookup is cached after the first access.
    /// </summary>
    public ObjectModel Model { get { return _model ?? (_model = GetComponent<ObjectModel>()); } }



    public void Pickup()
    {
        Model.Remove();
    }
}
