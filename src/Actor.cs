/*
 * Extends ObjectModel with status effects, auras, stun, attached lights, ragdoll death and loot
 * dropping. AddEffect first applies the immunity checks for stun and trap ids, can report the id
 * to WorldSync, then merges it into a matching effect or creates a new one, and hooks onFinish so
 * that EffectFinished takes it off the list. Die turns control off, turns the ragdoll on and
 * clears effects and auras. Load undoes this: it rebuilds the base effects and auras and turns
 * control back on before base.Load. The static AddEffect and FinishEffect apply changes by uid
 * with sync off, so WorldSync is not called again.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Abstraction for all actors.
/// Makes sence to have this class to hold all actor-specific stuff that won't fit to ObjectModel.
/// This is a right place for AI (Control) reference and ragdoll stuff.
/// </summary>
public class Actor : ObjectModel
{
    /// <summary>
    /// Effect ids that Load adds again each time, after it clears all effects.
    /// </summary>
    public List<string> baseEffects = new List<string>();
    /// <summary>
    /// Each entry is rolled separately on every melee hit that deals damage to another Actor.
    /// </summary>
    public List<HitEffect> hitEffects = new List<HitEffect>();
    /// <summary>
    /// Load turns each entry into an aura, using its id, range and target.
    /// </summary>
    public List<AuraEffect> auraEffects = new List<AuraEffect>();
    public List<Effect> effects = new List<Effect>();
    /// <summary>
    /// Pooled aura instances, at most one per effectId, because AddAura skips ids that are already
    /// present.
    /// </summary>
    public List<EffectAura> auras = new List<EffectAura>();

    /// <summary>
    /// Local offset used for the stun visual, the cave diamond light and the drop height. By
    /// default it is two units above the pivot.
    /// </summary>
    protected Vector3 head;
    /// <summary>
    /// Rotated by the actor's rotation when dropPosition is computed.
    /// </summary>
    protected Vector3 dropPositionOffset;

    public Actor()
    {
        dropPositionOffset = Vector3.zero;
        head = 2f * Vector3.up;
    }

    public Stat speed { get { return Get(StatType.Speed); } }

    public Control control { get; private set; }
    public Ragdoll ragdoll { get; private set; }

    protected Vector3 dropPosition
    {
        // Only head.y is used, plus 0.5. For example, an actor at the origin with the default head
        // and a zero offset drops at (0, 2.5, 0).
        get { return transform.position + new Vector3(0, head.y + 0.5f, 0) + transform.rotation * dropPositionOffset; }
    }

    private Animator m_Animator;
    /// <summary>
    /// Searches the children only on first access and then caches the result.
    /// </summary>
    public Animator AnimatorRef { get { return m_Animator ?? (m_Animator = GetComponentInChildren<Animator>()); } }

    private StatBarController m_HealthBar;
    protected StatBarController HealthBar
    {
        get
        {
            // Created on first use. SetActiveHealthBar(false) destroys its object, and Unity then
            // treats the field as null, so a later access creates a new bar.
            if(m_HealthBar == null)
            {
                m_HealthBar = StatBarController.Create(transform, StatBarType.HealthBar);
            }
            return m_HealthBar;
        }
    }

    /// <summary>
    /// One cached instance, reused for the 0.2 second pause after each dropped item.
    /// </summary>
    private WaitForSeconds waitDrop = new WaitForSeconds(0.2f);
    public static System.Exception logExceptions = null;
    /// <summary>
    /// True while DroppingAfterDeath is running.
    /// </summary>
    public bool DropingItems = false;

    GameObject caveDiamondObj;
    GameObject flashlightObj;
    protected override void Awake()
    {
        base.Awake();
        // Either component may be missing, which is why Die and Load check them for null.
        control = GetComponent<Control>();
        ragdoll = GetComponent<Ragdoll>();
    }

    protected override void Reset()
    {
        // Adds the Speed stat that the speed property reads through Get.
        base.Reset();
        // Add default bonuses
        stats.Add(new Stat(StatType.Speed));
    }

    public virtual void Stun(float duration)
    {
        // Either immunity effect blocks the stun outright: only the popup appears, with no sound,
        // visual or control change.
        if(effects.Any(e => e.id == "AntiStunning") || effects.Any(e => e.id == "StunResist"))
        {
            GUICanvasSoul.Instance.InstPopUpWorld(this.position, "Effect:AntiStunning".T(), 0.5f, -1, 30, 2);
            return;
        }
        sound.Play(SoundType.Stun);
        // The pooled visual sits at the head for the given duration, and control.StunOver is
        // passed as its completion callback, which ends the stun that control.Stun starts.
        var effect = Pool.Pop<VisualEffect>("Stun");
        effect.transform.SetParent(transform, false);
        effect.transform.localPosition = head;
        effect.lifeTime = duration;
        control.Stun();
        effect.Play(effect.transform.position, control.StunOver);
    }
    [SerializeField] protected float busyNodesInSize = 2;
    /// <summary>
    /// Graph node whose walkability SetNodesWalkable switches. While it is null, that call does
    /// nothing.
    /// </summary>
    protected GraphNode m_BusyNode;

    public void CaveDiamondOn()
    {
        // Each call makes a new light object, and the field keeps only the most recent one for
        // CaveDiamondOff.
        caveDiamondObj = new GameObject("CaveDiamondLight");
        var light = caveDiamondObj.AddComponent<Light>();
        light.color = new Color(200f / 255f, 255f / 255f, 255f / 255f);
        light.range = 10;
        light.renderMode = LightRenderMode.ForcePixel;
        caveDiamondObj.transform.SetParent(transform, false);
        caveDiamondObj.transform.localPosition = head;
    }
    public void CaveDiamondOff()
    {
        Destroy(caveDiamondObj);
    }
    public void FlashlightOn()
    {
        flashlightObj = new GameObject("Flashlight");
        var light = flashlightObj.AddComponent<Light>();
        light.type = LightType.Spot;
        light.color = new Color(1f, 0.93f, 0.55f);
        light.spotAngle = 60;
        light.range = 16;
        light.intensity = 2f;
        light.shadows = LightShadows.Soft;
        light.renderMode = LightRenderMode.ForcePixel;
        // Attaches to the chest bone found by this hierarchy path under the animator. The rig must
        // contain that path.
        flashlightObj.transform.SetParent(AnimatorRef.transform.Find("CATRigHips001/CATRigSpine/CATRigChest"), false);
        flashlightObj.transform.localPosition = new Vector3(-0.79f,-0.021f, 0.013f);
        flashlightObj.transform.localRotation = Quaternion.Euler(-100.6f, -95.8f, 97.3f);
    }
    public void FlashlightOff()
    {
        Destroy(flashlightObj);
    }

    public override void Die()
    {
        base.Die();
        if(control != null)
        {
            // Control is turned off and the ragdoll on, so the body falls freely. Effects and
            // auras are then finished.
            control.Active(false);
        }
        if(ragdoll != null)
        {
            ragdoll.Active(true);
        }
        ClearEffects();
        ClearAuras();
    }

    public override void Load(ObjectData data)
    {
        if(ragdoll != null)
        {
            // The ragdoll is turned off and effects and auras are rebuilt before base.Load, so the
            // loaded state starts from the base set.
            ragdoll.Active(false);
        }
        ClearEffects();
        foreach(var effectId in baseEffects)
        {
            AddEffect(effectId);
        }
        ClearAuras();
        foreach(var effect in auraEffects)
        {
            AddAura(effect.id, effect.range, effect.target);
        }
        if(control != null)
        {
            control.SetCansValue(true);
            control.Active(true);
        }
        base.Load(data);
    }

    protected override void HealtChanged(Stat health)
    {
        base.HealtChanged(health);
        // The bar is only created or updated while health is below maximum, so an actor at full
        // health never gets one from this path.
        if(health.value != healthMax.value)
        {
            HealthBar.SetProgress(healthPercent);
        }
    }

    protected System.Collections.IEnumerator DroppingAfterDeath(List<Item> items, Vector3 dropPosition)
    {
        DropingItems = true;

        // Items are taken from the end of the list, so they drop in reverse order and the caller's
        // list ends up empty. Each item gets a random horizontal push of up to 0.25 on x and z.
        while(items.Count > 0)
        {
            var force = new Vector3(Random.Range(-0.25f, 0.25f), 0, Random.Range(-0.25f, 0.25f));
            ItemModel.Throw(items[items.Count - 1], dropPosition, force, this, false, true);
            items.RemoveAt(items.Count - 1);
            yield return waitDrop;
        }
        // The local player's die event fires only after every item has dropped. With an empty list
        // it fires at once.
        if(gameObject.Equals(Player.local.gameObject))
        {
            Player.local.InvokeDieEvent();
        }
        DropingItems = false;
    }

    public override float Hit(ObjectModel reciever, Vector3 point, bool applyEffects = true, bool strong = false)
    {
        var delta = base.Hit(reciever, point, applyEffects, strong);
        // Hit effects need positive damage, an Actor receiver and applyEffects.
        if(delta > 0 && reciever is Actor)
        {
            if(applyEffects)
            {
                foreach(var effect in hitEffects)
                {
                    // The roll is an integer from 0 to 99, so a chance of 30 succeeds on rolls 0
                    // to 29, which is 30 out of 100.
                    if(Random.Range(0, 100) < effect.chance)
                    {
                        (reciever as Actor).AddEffect(effect.id);
                    }
                }
            }
        }
        return delta;
    }

    public override float ThrowHit(ObjectModel reciever, ItemModel item)
    {
        var delta = base.ThrowHit(reciever, item);
        // A thrown item's hit effect is applied with no roll whenever Effect.Has accepts its id.
        if(reciever is Actor && Effect.Has(item.item.hitEffectId))
        {
            (reciever as Actor).AddEffect(item.item.hitEffectId);
        }
        return delta;
    }

    public virtual void AddAura(string effectId, float range, AuraTarget target)
    {
        // A duplicate id is ignored even if its range or target differs.
        if(auras.Any(a => a.effectId == effectId))
        {
            return;
        }
        var aura = Pool.Pop<EffectAura>("Aura");
        aura.effectId = effectId;
        aura.range = range;
        aura.target = target;
        aura.transform.SetParent(transform, false);
        auras.Add(aura);
    }

    public virtual void RemoveAura(string effectId)
    {
        if(!auras.Any(a => a.effectId == effectId))
        {
            return;
        }
        // Single is safe here because AddAura keeps ids unique.
        var aura = auras.Single(a => a.effectId == effectId);
        // The aura is finished before it goes back to the pool and off the list.
        aura.Finish();
        Pool.Push(aura);
        auras.Remove(aura);
    }

    public virtual void ClearAuras()
    {
        while(auras.Count > 0)
        {
            auras[0].Finish();
            Pool.Push(auras[0]);
            auras.RemoveAt(0);
        }
    }

    public virtual Effect AddEffect(string effectId, bool sync = true)
    {
        // These immunity checks return null before any sync or sound. Stunning is blocked by
        // AntiStunning or StunResist, or by a roll: with StunningResistence at 25, any roll below
        // 25 in [0, 100) blocks it, which is about 25% of the time. All six trap ids are blocked
        // by AntiTrap and show the Evasion popup.
        switch (effectId)
        {
            case "Stunning":
                if (effects.Any(e => e.id == "AntiStunning") || effects.Any(e => e.id == "StunResist"))
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(this.position, "Effect:AntiStunning".T(), 0.5f, -1, 30, 2);
                    return null;
                }
                if( Random.Range(0f,100f) < Get(StatType.StunningResistence).value)
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(this.position, "Effect:StunningResistence".T(), 0.5f, -1, 30, 2);
                    return null;
                }
            break;
            case "SimpleTrapActive":
                if (effects.Any(e => e.id == "AntiTrap"))
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(this.position, "Skill:Evasion".T(), 0.5f, -1, 30, 2);
                    return null;
                }
                break;
            case "AdvancedTrapActive":
                if (effects.Any(e => e.id == "AntiTrap"))
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(this.position, "Skill:Evasion".T(), 0.5f, -1, 30, 2);
                    return null;
                }
                break;
            case "IronTrapActive":
                if (effects.Any(e => e.id == "AntiTrap"))
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(this.position, "Skill:Evasion".T(), 0.5f, -1, 30, 2);
                    return null;
                }
                break;
            case "SpikedTrapActive":
                if (effects.Any(e => e.id == "AntiTrap"))
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(this.position, "Skill:Evasion".T(), 0.5f, -1, 30, 2);
                    return null;
                }
                break;
            case "SteelTrapActive":
                if (effects.Any(e => e.id == "AntiTrap"))
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(this.position, "Skill:Evasion".T(), 0.5f, -1, 30, 2);
                    return null;
                }
                break;
            case "ElectricTrapActive":
                if (effects.Any(e => e.id == "AntiTrap"))
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(this.position, "Skill:Evasion".T(), 0.5f, -1, 30, 2);
                    return null;
                }
                break;
        }

        // The id is reported before the merge step, so it is sent even when merging later returns
        // null.
        if(sync)
        {
            WorldSync.AddEffect(uid, effectId);
        }
        // An existing effect is found by exact id or by baseId. If there is none, a new effect is
        // created. Otherwise its type selects the merge method, whose result replaces the effect.
        var effect = GetEffect(effectId);
        if(effect == null)
        {
            effect = Effect.CreateEffect(effectId);
        }
        else
        {
            switch(effect.type)
            {
                case EffectType.Single:
                    {
                        effect = effect.Single();
                    }
                    break;
                case EffectType.Queue:
                    {
                        effect = effect.Queue();
                    }
                    break;
                case EffectType.Adding:
                    {
                        effect = effect.Adding();
                    }
                    break;
                case EffectType.Stack:
                    {
                        effect = effect.Stack();
                    }
                    break;
                case EffectType.Recreate:
                    {
                        effect = effect.Recreate();
                    }
                    break;
                case EffectType.Increment:
                    {
                        effect = effect.Increment();
                    }
                    break;
            }
        }
        // A null merge result means nothing is added: no popup, sound or list entry.
        if(effect == null)
        {
            return null;
        }
        if(effect.inPopup)
        {
            GUICanvasSoul.Instance.InstPopUpWorld(this.transform.position, effect.title, 0.5f, -1, 30, 2);
        }
        sound.Play(effect.id);
        effects.Add(effect);
        // The handler is hooked before Perform, so finishing the effect takes it off the effects
        // list through EffectFinished.
        effect.onFinish += EffectFinished;
        effect.Perform(this);
        return effect;
    }

    public static void AddEffect(uint uid, string effectId)
    {
        // Uids with no data, no model or a model that is not an Actor are ignored. sync is false,
        // so nothing is reported back.
        var data = ObjectData.Get(uid);
        if(data != null && data.model && data.model is Actor)
        {
            (data.model as Actor).AddEffect(effectId, false);
        }
    }

    /// <summary>
    /// The exact id is checked first, then the baseId, so a merged effect whose id has changed can
    /// still be found by its original id.
    /// </summary>
    protected Effect GetEffect(string effectId)
    {
        // First, search for exact match
        foreach(var effect in effects)
        {
            if(effect.id == effectId)
            {
                return effect;
            }
        }
        // Then search for effect with same base
        // This is important for types like stack and increment
        // Cause new created effect can have another id, even though base is the same
        foreach(var effect in effects)
        {
            if(effect.baseId == effectId)
            {
                return effect;
            }
        }
        return null;
    }

    public void ActiveEffect(string effectId, bool isActive)
    {
        // Missing effects are ignored.
        var effect = GetEffect(effectId);
        if(effect == null)
        {
            return;
        }
        effect.Active(isActive);
    }

    public void FinishEffect(string effectId, bool sync = true)
    {
        var effect = GetEffect(effectId);
        if(effect == null)
        {
            return;
        }
        effect.Finish();
        // Sync happens only when a matching effect was found and finished.
        if(sync)
        {
            WorldSync.FinishEffect(uid, effectId);
        }
    }

    public static void FinishEffect(uint uid, string effectId)
    {
        var data = ObjectData.Get(uid);
        // Same uid lookup as the static AddEffect, with sync off.
        if(data != null && data.model && data.model is Actor)
        {
            (data.model as Actor).FinishEffect(effectId, false);
        }
    }

    /// <summary>
    /// Adds up the StatEffect deltas of the given type across all effects, active or not. For
    /// example, +5 and -2 give 3. With no effects the result is 0.
    /// </summary>
    public float GetDelta(StatType type)
    {
        var delta = 0.0f;
        foreach(var effect in effects)
        {
            foreach(var behaviour in effect.behaviours)
            {
                if(behaviour is StatEffect)
                {
                    var statEffect = behaviour as StatEffect;
                    if(statEffect.type == type)
                    {
                        delta += statEffect.delta;
                    }
                }
            }
        }
        return delta;
    }

    public Color GetColor(StatType type)
    {
        // Goes from the newest effect to the oldest, skipping inactive ones, so the most recently
        // added non-default color wins. If none is found, the default color is returned.
        for(int i = effects.Count - 1; i >= 0; i--)
        {
            if(effects[i].active)
            {
                foreach(var behaviour in effects[i].behaviours)
                {
                    if(behaviour is StatEffect)
                    {
                        var statEffect = behaviour as StatEffect;
                        if(statEffect.type == type && statEffect.color != StatEffect.defaultColor)
                        {
                            return statEffect.color;
                        }
                    }
                }
            }
        }
        return StatEffect.defaultColor;
    }

    public virtual void ClearEffects()
    {
        // The loop ends only because each Finish raises onFinish, and EffectFinished then removes
        // effects[0]. An effect that stayed in the list would keep the loop running.
        while(effects.Count > 0)
        {
            effects[0].Finish(true);
        }
    }

    protected virtual void EffectFinished(Effect effect)
    {
        // The handler is removed first so that each effect is handled once and the effect does not
        // keep its reference to this actor.
        effect.onFinish -= EffectFinished;
        effects.Remove(effect);
    }

    /// <summary>
    /// Does nothing here, for subclasses to override.
    /// </summary>
    public virtual void UpdateNode(Vector3 pos){}

    protected void SetNodesWalkable(bool value)
    {
        if(m_BusyNode == null)
            return;
        m_BusyNode.Walkable = value;
    }

    public virtual void SetActiveHealthBar(bool value)
    {
        // The log wording is reversed: false logs "Unlocked" and true logs "Locked".
        Debug.LogWarningFormat("Creature {0} with uid {1} was {2} by player", id, uid, value == false?"Unlocked":"Locked");
        if(value)
        {
            HealthBar.SetProgress(healthPercent);
            // With value true, AutoDestroy is always false, so the bar stays shown.
            HealthBar.AutoDestroy = !value;
        }
        else
        {
            // Destroying the object lets the HealthBar getter create a new bar on later use.
            Destroy(m_HealthBar.gameObject);
        }
    }

    /// <summary>
    /// Empty hook for subclasses to draw gizmos.
    /// </summary>
    protected virtual void OnDrawGizmosSelected()
    {
    }
}
