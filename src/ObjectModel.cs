/*
 * Provides the base behaviour for world objects: a list of stats with lookups, health handling,
 * combat, and a link to an ObjectData record. Create builds a new record from the current
 * transform. Load applies an existing record, removes itself if a matching clone sits at the same
 * spot, and dies when the stored health is 0 or less. Start hooks the health stat so changes are
 * written back to the data and health near zero calls Die. Hits roll crits and random damage,
 * apply them locally and send a HitData through WorldSync, while the static GetHit applies
 * incoming hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ObjectModel : PoolObject
{
    public List<Stat> stats;

    /// <summary>
    /// Starts with an empty handler, so Die can invoke it without checking for null.
    /// </summary>
    public event Action OnDie = () => { };

    public uint uid
    {
        // Objects that have no data record report uid 0.
        get { return data == null ? 0 : data.uid; }
    }

    public Vector3 position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Stat health
    {
        get { return Get(StatType.Health); }
    }
    public Stat healthMax
    {
        get { return Get(StatType.HealthMax); }
    }

    public float healthPercent
    {
        // Negative health counts as zero: health -5 against max 100 gives 0, and 50 against 100
        // gives 0.5.
        get { return Mathf.Max(0, health.value) / healthMax.value; }
    }

    public bool isDead { get; protected set; }

    private Sound m_sound;

    protected ObjectData data;
    private Attractor m_attractor;

    public PlayerCharacter owner
    {
        get
        {
            return data.owner;
        }
    }

    public bool isLocal
    {
        // An object without a data record counts as local.
        get { return data != null ? data.isLocal : true; }
    }

    public string DebugId { get { return data != null ? data.DebugId : "NO DATA"; } }

    public bool IsLayer(string layerName) { return gameObject.layer == LayerMask.NameToLayer(layerName); }

    public virtual string DebugDesc { get { return DebugId; } }

    private void OnDrawGizmos()
    {
        DebugExtension.DrawText(DebugDesc, position);
    }

    public Sound sound
    {
        get
        {
            // Created on first access by getting or adding a Sound component and initializing it
            // with id; Unload reads this property too, so it can create the component there.
            if(m_sound == null)
            {
                m_sound = ComponentHelper.GetOrAddComponent<Sound>(this);
                m_sound.Init(id);
            }
            return m_sound;
        }
    }

    public Attractor AttractorReference { get { return m_attractor ?? (m_attractor = GetComponentInChildren<Attractor>()); } }

    protected virtual void Awake()
    {
    }


    protected virtual void Start()
    {
        if(health != null)
        {
            health.onChange += HealtChanged;
            // onChange is added to, while onDelta replaces any delta filter the stat already had.
            health.onDelta = HealthDelta;
        }
    }

    /// <summary>
    /// Unity calls Reset in the editor; it sets id from the object name and adds Health and
    /// HealthMax stats, which health and healthMax rely on.
    /// </summary>
    protected virtual void Reset()
    {
        id = name;
        stats.AddRange(new Stat[] { new Stat(StatType.Health),
                                    new Stat(StatType.HealthMax) });
    }

    /// <summary>
    /// Returns the first stat of the type or null; health and healthMax are used without null
    /// checks in several places.
    /// </summary>
    public virtual Stat Get(StatType type)
    {
        foreach(Stat s in stats) if(s.type == type) return s;
        return null;
    }

    public void Fix(bool isFixed = true)
    {
        foreach(Stat s in stats)
            s.Fix(isFixed);
    }

    void CheckClone()
    {
        // A second model counts as a clone when its data differs from this object's but matches in
        // id, position and rotation and is not removed, within a 0.1 radius sphere; this object
        // then removes itself.
        if(data != null)
        {
            //Find cubes with exactly same position (almost)
            var overls = Physics.OverlapSphere(transform.position, 0.1f);
            foreach(var o in overls)
            {
                //Try find models component (maybe cube)
                var m = o.gameObject.FindComponentInGameObject<ObjectModel>(ComponentHelper.SeekPriority.Parent);
                if(m != null && m.data != null)
                {
                    if(m.data != data && m.data.id == data.id && m.data.position == data.position && m.data.eulerAngles == data.eulerAngles && !m.data.removed)
                    {
                        Debug.Log("Found clone: " + DebugDesc + " for original: " + m.DebugDesc);
                        Remove();
                        break;
                    }

                }
            }
        }
    }

    public virtual void Load(ObjectData data)
    {
        this.data = data;

        isDead = false;
        // Clears any fix from an earlier death so later health changes apply again.
        Fix(false);

        transform.parent = World.current.transform;
        transform.position = data.position;
        transform.eulerAngles = data.eulerAngles;
        CheckClone();

        // Writing pure directly skips onDelta and onChange, so Die is called explicitly here for
        // dead records.
        health.pure = data.health;
        if(health.pure <= 0) Die();
    }

    public virtual void Unload()
    {
        if(sound != null)
            sound.Free();
    }

    public virtual void Create(PlayerCharacter owner = PlayerCharacter.None)
    {
        data = new ObjectData(   id: id,
                                position: transform.position,
                                eulerAngles: transform.eulerAngles,
                                owner: owner,
                                model: this);

        isDead = false;
        Fix(false);

        // Goes through the value setter, so the HealthDelta clamp and HealtChanged run if Start
        // has already hooked them.
        health.value = healthMax.value;
        transform.parent = World.current.transform;
    }

    public virtual void Remove()
    {
        if(data != null) data.Remove();
    }

    protected virtual float HealthDelta(Stat health, float delta)
    {
        // Caps healing at the max: health 80, max 100 and delta +30 gives +20. Negative deltas
        // pass unchanged.
        if((float)health.pure + delta > (float)healthMax.pure) delta = (float)healthMax.pure - (float)health.pure;
        return delta;
    }

    protected virtual void HealtChanged(Stat health) {
        if(data != null) {
            data.health = health.pure;
        }

        // Because Die fixes all stats, later health writes are ignored until Load or Create
        // unfixes them.
        if(health.value <= Mathf.Epsilon) {
            Die();
        }
    }

    public virtual void UpdateHealthOnDeserialize(float health)
    {
        this.health.pure = health;
    }

    public virtual float Hit(ObjectModel reciever, Vector3 point, bool applyEffects = true, bool strong = false)
    {

        float critMulti = GetCrit(reciever);

        return reciever.GetHit(this, point, critMulti * GetDamage(), critMulti > 1, true);
    }
    /// <summary>
    /// Only items known to Weapon deal damage. A blade roll of 10 with crit 1.5 and GetDamage 2
    /// gives 30, and zero damage produces no hit.
    /// </summary>
    public virtual float ThrowHit(ObjectModel reciever, ItemModel item)
    {
        float critMulti = GetCrit(reciever);

        float tDamage = 0;
        if(Weapon.Has(item.id))
        {
            Weapon blade = Weapon.Info(item.id);
            tDamage += UnityEngine.Random.Range(blade.tmin, blade.tmax);
        }
            
        tDamage = critMulti * tDamage * GetDamage(false);

        if(tDamage > 0)
            tDamage = reciever.GetHit(this, item.position, tDamage, critMulti > 1);

        return tDamage;
    }

    public virtual float GetHit(ObjectModel attacker, Vector3 point, float damage, bool isCrit, bool sync = true)
    {
        if(isCrit)
        {
            Pool.Pop<VisualEffect>("Crit").Play(point);
        }
        else
        {
            Pool.Pop<VisualEffect>("Punch").Play(point);
        }

        attacker.sound.Play(isCrit ? SoundType.Hit_Crit: SoundType.Hit, 10f);
        sound.Play(SoundType.Pain, 10f);

        // Goes through the value setter, so the change is dropped while the stat is fixed and
        // filtered by onDelta otherwise.
        health.value -= damage;

        // Sends the hit to WorldSync so it can be applied on other instances.
        if(sync)
        {
            WorldSync.GetHit(new HitData() {
                attackerUid = attacker.uid,
                recieverUid = uid,
                point = point,
                damage = damage,
                isCrit = isCrit,
            });
        }

        return damage;
    }
    /// <summary>
    /// Applies the hit to the receiver's data record right away, then plays it on the model if one
    /// exists. It passes sync false so the hit is not sent again.
    /// </summary>
    public static void GetHit(HitData hit)
    {
        var reciever = ObjectData.Get(hit.recieverUid);
        var attacker = ObjectData.Get(hit.attackerUid);
        if(reciever == null || attacker == null) return;

        //Not wait animation complete, apply damage now
        reciever.health -= hit.damage;

        //If GO is here, go ahead and play animation
        if(reciever.model == null || attacker.model == null) return;
        reciever.model.GetHit(attacker.model, hit.point, hit.damage, hit.isCrit, false);
    }
    public virtual void Die()
    {
        OnDie();
        sound.Play(SoundType.Death, 10f);
        isDead = true;//we still can test if this object is alive
        Fix(true);
    }

    /// <summary>
    /// CritChance is a percentage and is doubled on a backstab: 20 becomes 0.4. On success the
    /// multiplier is CritModifier over 100, so 150 gives 1.5; a CritChance stat therefore needs a
    /// CritModifier stat.
    /// </summary>
    protected virtual float GetCrit(ObjectModel reciever)
    {
        Stat critChance = Get(StatType.CritChance);
        if (critChance == null)
            return 1f;

        float chance = critChance.value / 100f;
        if (reciever != null && IsBackstab(reciever.transform))
            chance *= 2f;

        if (chance > UnityEngine.Random.value)
            return Get(StatType.CritModifier).value / 100f;
        return 1f;
    }

    /// <summary>
    /// DamageModifier is a percentage, so 150 turns a roll between DamageMin and DamageMax of 10 to
    /// 20 into 15 to 30. Without DamageMin the result is 0 and DamageMax is never read.
    /// </summary>
    protected virtual float GetDamage(bool isHit = true)
    {
        float modif = 1;

        var stat = Get(StatType.DamageModifier);
        if(stat != null)
        {
            modif = stat.value / 100;
        }
        
        if(Get(StatType.DamageMin) == null) return 0;
            
        float min = Get(StatType.DamageMin).value;
        float max = Get(StatType.DamageMax).value;
        return UnityEngine.Random.Range(min, max) * modif;
    }

    protected virtual bool IsBackstab(Transform reciever)
    {
        Vector3 direcionReciever = transform.position - reciever.position;
        // Acos gives the angle in radians between the direction to the attacker and the receiver's
        // back; under 40 degrees counts as a backstab.
        float angle = Mathf.Acos(Vector3.Dot(direcionReciever, -reciever.forward) / (direcionReciever.magnitude * reciever.forward.magnitude));

        float grad = (angle * 180) / Mathf.PI;
        if(grad < 40)
        {
            return true;
        }
        return false;
    }

    protected IEnumerator Disappearing(float time)
    {
        float tDeath = Time.time + time;

        // Sinks the object by 0.5 units per second for the given number of seconds, then removes
        // it.
        while(Time.time < tDeath)
        {
            transform.Translate(Vector3.down * 0.5f * Time.deltaTime);

            yield return YieldContainer.Yield;
        }

        Remove();
    }    
}
