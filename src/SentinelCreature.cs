/*
 * Drives the sentinel boss. Its update loop regenerates health and picks the first applicable
 * behaviour state each pass, with a custom hunt state that chooses between melee, sprint, a blob
 * volley and a phantom summon. Ordinary hits deal no damage; the sentinel is harmed only through
 * SentinelPain. The first shock enrages it and the second starts the death sequence in
 * SentinelCreatureControl. Pain, skills and thrown blobs run locally and are sent through
 * WorldSync, and the static methods replay them on other peers by uid. Summoned phantoms are kept
 * in phantomList so they can be removed later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SentinelCreature : Creature
{
    protected float lastRegenTime, lastSummonTime;
    private float lastBlob;

    public ParticleSystem groundSlam;
    public Transform RArm;
    public Transform LArm;
    public GameObject SentinelBlob;

    public bool electricityHit;
    private bool electricityTrigger = false;

    protected float RegenTime = 1f;
    public List<ObjectData> phantomList = new List<ObjectData>();
    protected SentinelCreatureControl SentinelControl;

    /// <summary>
    /// Setting it clears the target and restarts the regen window from now.
    /// </summary>
    public bool CanRegen
    {
        get { return Time.time > lastRegenTime + ingoreTime; }
        set
        {
            SetTarget(null);
            lastRegenTime = value ? Time.time : 0f;
        }
    }
    /// <summary>
    /// Factories are checked in list order and the first applicable one wins. Escape and Friendly
    /// therefore take priority over hunting, and Idle is the fallback.
    /// </summary>
    protected override IEnumerable<BaseStateFactory> GenerateStateFactories()
    {
        var states = new List<BaseStateFactory>();
        states.Add(new EscapeStateFactory(this));
        states.Add(new FriendlyStateFactory(this));
        states.Add(new SentinelHuntStateFactory(this));
        states.Add(new PatrolStateFactory(this));
        states.Add(new IdleStateFactory(this));

        return states;
    }

    private class SentinelHuntStateFactory : HuntStateFactory
    {
        private readonly SentinelCreature sentinelCreature;
        public SentinelHuntStateFactory(SentinelCreature creature) : base(creature)
        {
            sentinelCreature = creature;
        }
        protected override BaseState CreateState()
        {
            return new SentinelHuntState(sentinelCreature);
        }
    }

    protected class SentinelHuntState : HuntState
    {
        public SentinelHuntState(SentinelCreature sentinel) : base(sentinel) { }
        /// <summary>
        /// Runs one decision per call, checking in order: ranged skill, melee in range, sprint,
        /// then pathfinding toward the closest easy enemy.
        /// </summary>
        public override IEnumerator Updating()
        {
            var sentinel = (SentinelCreature)creature;
            sentinel.SetTarget(sentinel.ClosestEasyEnemy);
            var distance = Vector3.Distance(sentinel.position, sentinel.target.position);
            // In multiplayer the shared WorldSync flag is used, so every peer applies the same
            // cooldown and skill choice.
            var normalState = MultiplayerManager.instance ? WorldSync.SentinelHit : sentinel.electricityHit;
            // Before the first shock the cooldown is 8 s and a blob volley is always chosen. After
            // it the cooldown is 4 s, with a 50/50 chance of blob or summon.
            var skillCooldown = normalState ? 4 : 8;
            if (sentinel.canAttack && Time.time > sentinel.lastBlob + skillCooldown && sentinel.ClearToTarget(distance, 90, true))
            {
                sentinel.Stop();
                sentinel.lastBlob = Time.time;
                if (!normalState || Random.Range(0f, 1f) > 0.5f)
                {
                    sentinel.SentinelControl.SentinelBlob();
                    sentinel.BlobThrow(sentinel.target.position);
                    WorldSync.SentinelSkill(sentinel.uid, true);
                }
                else
                {
                    sentinel.SentinelControl.SentinelSummon();
                    sentinel.SummonPhantom();
                    WorldSync.SentinelSkill(sentinel.uid, false);
                }

            }

            else if (distance < sentinel.attackRange.value)
            {
                if (sentinel.canAttack && sentinel.ClearToTarget(distance, 30))
                    sentinel.AttackTarget();
            }

            else if (sentinel.canAttack && sentinel.canSprint && distance > sentinel.sprintRange.value * 0.8f && distance < sentinel.sprintRange.value * 1.1f && sentinel.ClearToTarget(sentinel.sprintRange.value, 30, false))
            {
                // A target Actor carrying the warming effect is not sprinted at. The empty branch
                // leaves the state to end without acting.
                if (sentinel.target is Actor && (sentinel.target as Actor).effects.Any(e => e.id == sentinel.warming))
                { }
                else { sentinel.control.AttackSprint(sentinel.target.position); sentinel.lastSprintTime = Time.time; WorldSync.Attack(sentinel.uid, sentinel.target.position, true); }
            }

            else if (sentinel.canFind)
                yield return sentinel.Finding(sentinel.target);
        }
    }

    protected override IEnumerator Updating()
    {
        while (enabled)
        {
            if (CanRegen)
            {
                HealthRegen();
            }

            if (active && !isDead && !electricityTrigger)
            {
                // State is re-chosen on every pass, so a change in conditions switches behaviour
                // on the next loop.
                state = StateFactories.First(f => f.Applicable()).GetState();
                yield return state.Updating();
            }
            yield return waitUpdate;
        }
    }

    protected void HealthRegen()
    {
        // Each call adds a fiftieth of max health. With healthMax 500, each tick heals 10.
        // Resetting lastRegenTime makes the next tick wait for ingoreTime again.
        if (health != null && healthMax != null && health.value < healthMax.value)
        {
            health.value += healthMax.value / 50;
            lastRegenTime = Time.time;
        }
    }
    protected override void Awake()
    {
        base.Awake();
        // Head position is taken from the AIDetection child's local offset, so a prefab without
        // one fails here.
        head = GetComponentInChildren<AIDetection>().transform.localPosition;
        SentinelControl = control as SentinelCreatureControl;
    }

    public override float GetHit(ObjectModel attacker, Vector3 point, float damage, bool isCrit, bool sync = true)
    {
        // Damage from any attacker is ignored and reported as 0.
        return 0f;
    }

    /// <summary>
    /// Called by a station's SentinelTrigger: the first shock makes the sentinel aggressive, the
    /// second kills it. The other peers replay it through WorldSync.
    /// </summary>
    public void SentinelPain()
    {
        // Which outcome happens depends on the local electricityHit flag. The chosen pain value is
        // passed to peers rather than each peer deriving it.
        var pain = !electricityHit;
        SentinelPain(uid, pain);
        WorldSync.SentinelPain(uid, pain);
    }

    public static void SentinelPain(uint uid, bool pain)
    {
        var data = ObjectData.Get(uid);
        if (data == null || data.model == null) return;
        var sentinel = data.model as SentinelCreature;

        if (pain)
        {
            sentinel.electricityHit = true;
            sentinel.SentinelControl.SentinelPain();
        }

        else sentinel.SentinelControl.SentinelDie();
    }

    public static void SentinelThrowBlob(uint uid, Vector3 target)
    {
        var data = ObjectData.Get(uid);
        if (data == null || data.model == null) return;
        var sentinel = data.model as SentinelCreature;
        data.model.GetComponent<SentinelCreature>().InstThrowBlob(uid, target);
    }

    /// <summary>
    /// Blobs from peers are marked as client copies and fly to the target position already chosen
    /// by the thrower.
    /// </summary>
    private void InstThrowBlob(uint uid, Vector3 target)
    {
        var Blob = Instantiate(SentinelBlob, LArm.transform.position, new Quaternion(0, 0, 0, 0));
        var blobscript = Blob.GetComponent<SentinelBlobScript>();
        blobscript.uid = uid;
        blobscript.isClient = true;
        Blob.SendMessage("SetTarget", target);
    }

    public static void SentinelSkill(uint uid, bool Rage)
    {
        var data = ObjectData.Get(uid);
        if (data == null || data.model == null) return;
        var sentinel = data.model as SentinelCreature;
        if (Rage) sentinel.SentinelControl.SentinelBlob();

        else sentinel.SentinelControl.SentinelSummon();
    }

    void SummonPhantom()
    {
        StartCoroutine(SummonPhantomCoroutine());
    }

    private IEnumerator SummonPhantomCoroutine()
    {
        // The half-second delay lets the summon animation start before the phantom appears. Its X
        // and Z offsets come from separate unit-circle samples scaled by 3.
        yield return new WaitForSeconds(0.5f);
        var phantomPos = new Vector3(transform.position.x + Random.insideUnitCircle.x * 3, transform.position.y, transform.position.z + Random.insideUnitCircle.y * 3);
        var phantom = new ObjectData("Smokeguy", phantomPos, new Vector3(0, Random.Range(0, 360), 0), default(PlayerCharacter));
        phantomList.Add(phantom);
        StartCoroutine(KillPhantom());
    }

    private IEnumerator KillPhantom()
    {
        // Each summon schedules one removal 15 s later, always of the oldest entry. Summons are
        // appended in order, so each phantom lasts about 15 s.
        yield return new WaitForSeconds(15);
        if (phantomList[0] != null)
        {
            // A phantom killed earlier may already be removed from the world.
            var del = ObjectData.Get(phantomList[0].uid)?.model as Creature;
            if (del != null) del.Die();
            phantomList.RemoveAt(0);
        }
    }

    private void BlobThrow(Vector3 destination)
    {
        StartCoroutine(BlobThrowCoroutine(destination));
    }

    private IEnumerator BlobThrowCoroutine(Vector3 Destination)
    {
        // Fires five blobs, the first after 0.75 s and the rest 0.125 s apart, so the volley ends
        // 1.25 s after the throw starts.
        yield return new WaitForSeconds(0.75f);
        CreateBlob(Destination, uid);
        yield return new WaitForSeconds(0.125f);
        CreateBlob(Destination, uid);
        yield return new WaitForSeconds(0.125f);
        CreateBlob(Destination, uid);
        yield return new WaitForSeconds(0.125f);
        CreateBlob(Destination, uid);
        yield return new WaitForSeconds(0.125f);
        CreateBlob(Destination, uid);
        yield return new WaitForEndOfFrame();
    }

    private void CreateBlob(Vector3 Destination, uint uid)
    {
        // Each blob lands within 3 units of the target on the ground plane and 1 unit above it.
        // The current target position is preferred over the position captured when the throw
        // began, and the same point is sent to peers.
        var offset = Random.insideUnitCircle * 3;
        var Blob = Instantiate(SentinelBlob, LArm.transform.position, new Quaternion(0, 0, 0, 0));
        var blobscript = Blob.GetComponent<SentinelBlobScript>();
        blobscript.uid = uid;
        if (target != null)
        { 
            Blob.SendMessage("SetTarget", new Vector3(target.position.x + offset.x, target.position.y + 1, target.position.z + offset.y));
            WorldSync.SentinelThrowBlob(uid, new Vector3(target.position.x + offset.x, target.position.y + 1, target.position.z + offset.y));
        }
        else
        {
            Blob.SendMessage("SetTarget", Destination);
            WorldSync.SentinelThrowBlob(uid, Destination);
        }

    }
    public override void Die()
    {
        base.Die();
        // Auras are disabled and any phantoms still in the world are killed with the sentinel.
        foreach (var i in auras)
        {
            i.enabled = false;
        }
        foreach (var i in phantomList)
        {
            if (i != null)
            {
                var del = ObjectData.Get(i.uid)?.model as Creature;
                if (del != null) del.Die();
            }
        }
    }
}
