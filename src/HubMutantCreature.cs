/*
 * Drives a hub mutant AI that hunts its closest easy enemy and, at most every eight seconds,
 * throws a blob at it or puts one down in front of itself. Updating loops while enabled,
 * regenerating health and running the first applicable state. The hunting state calls CreateBlob,
 * which starts the arm animation on HubMutantCreatureControl and 1.5 s later spawns the blob and
 * reports it through WorldSync. The static HubMutantSkill, ThrowBlob and PutBlob find a creature
 * by uid and replay the animation, throw or put-down there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class HubMutantCreature : Creature
{

    public bool AnimIsRunning = false;
    public Transform Arm;

    protected float RegenTime = 1f;
    protected float lastRegenTime = 0f;
    private float lastHubMutantSpore;
    /// <summary>
    /// Setting this clears the target. False zeroes lastRegenTime so regen can resume at once,
    /// while true stamps the current time so regen waits another ingoreTime.
    /// </summary>
    public bool CanRegen
    {
        // Regen is allowed only after the last regen time plus the ignore time has passed.
        get { return Time.time > lastRegenTime + ingoreTime; }
        set
        {
            SetTarget(null);

            lastRegenTime = !value ? 0 : Time.time;
        }
    }

    /// <summary>
    /// List order is priority: Updating takes the first factory whose Applicable() is true, so
    /// escape outranks friendly, hunting, patrol and idle.
    /// </summary>
    protected override IEnumerable<BaseStateFactory> GenerateStateFactories()
    {
        var factories = new List<BaseStateFactory>();

        factories.Add(new EscapeStateFactory(this));

        factories.Add(new FriendlyStateFactory(this));
        factories.Add(new HubMutantHuntingStateFactory(this));
        factories.Add(new PatrolStateFactory(this));
        factories.Add(new IdleStateFactory(this));

        return factories;
    }

    protected class HubMutantHuntingStateFactory : HuntStateFactory
    {
        private readonly HubMutantCreature hubMutantCreature;

        public HubMutantHuntingStateFactory(HubMutantCreature creature) : base(creature) { hubMutantCreature = creature; }

        protected override BaseState CreateState()
        {
            return new HubMutantHuntingState(hubMutantCreature);
        }
    }

    protected class HubMutantHuntingState : HuntState
    {
        float lastHubMutantSpore;

        public HubMutantHuntingState(HubMutantCreature hubMutant)
            : base(hubMutant)
        {
            // Because the timer starts at construction, the first blob skill comes at least eight
            // seconds after this state is created.
            lastHubMutantSpore = Time.time;
        }

        public override IEnumerator Updating()
        {
            var c = (HubMutantCreature)creature;


            //target  
            c.SetTarget(c.ClosestEasyEnemy);

            float distance = Vector3.Distance(c.position, c.target.position);

            //attack skill

            if (c.canAttack && Time.time > lastHubMutantSpore + 8 && !c.AnimIsRunning)
            {
                // Reached only when attacking is allowed, eight seconds have passed since the last
                // skill and AnimIsRunning is false. The control's coroutine clears that flag after
                // about 1.6 s.
                c.Stop();
                lastHubMutantSpore = Time.time;
                // The ClearToTarget result picks throwing over putting down, and the same flag
                // goes to WorldSync.HubMutantSkill with this uid.
                var cantarget = c.ClearToTarget(distance, 90, true);
                {
                    c.CreateBlob(cantarget);
                    WorldSync.HubMutantSkill(c.uid, cantarget);
                }

            }
            else
            {
                if (distance < c.attackRange.value)
                {
                    if (c.canAttack && c.ClearToTarget(distance, 30, true)) { c.AttackTarget(); }
                }
                else if (c.canFind)
                {
                    yield return c.Finding(c.target, 0);
                }
            }
        }
    }

    protected HubMutantCreatureControl HubMutantControl;
    protected override void Awake()
    {
        base.Awake();

        // head takes the local position of the child AIDetection, and control is cast here so the
        // blob methods can reach the animation code.
        head = this.GetComponentInChildren<AIDetection>().transform.localPosition;

        HubMutantControl = control as HubMutantCreatureControl;
    }

    public GameObject HubMutantBlob;

    protected override IEnumerator Updating()
    {
        while (enabled)
        {
            // Regeneration is checked on every pass, even while the creature is inactive or dead.
            if (CanRegen) { HealthRegen(); }

            if (active && !isDead)
            {
                // First throws if no factory applies. The chosen state's Updating runs to
                // completion before waitUpdate is yielded.
                state = StateFactories.First(f => f.Applicable()).GetState();
                yield return state.Updating();
            }

            yield return waitUpdate;
        }
    }

    protected void HealthRegen()
    {
        // Each call adds one fiftieth of healthMax, for example 10 when the maximum is 500. It
        // also stamps lastRegenTime, so CanRegen stays false for ingoreTime.
        if (health != null && healthMax != null && health.value < healthMax.value)
        {
            health.value += healthMax.value / 50;
            lastRegenTime = Time.time;
        }
    }
    private struct XYpos
    {
        public float x;
        public float y;
    }

    /// <summary>
    /// Replays the skill animation for the creature with this uid. A put-down (canSeeTarget false)
    /// plays no animation here.
    /// </summary>
    public static void HubMutantSkill(uint uid, bool canSeeTarget)
    {
        var data = ObjectData.Get(uid);
        if (data == null || data.model == null) { return; }

        HubMutantCreature creature = data.model as HubMutantCreature;
        if (canSeeTarget)
        {
            creature.HubMutantControl.HubMutantBlob(canSeeTarget);
        }
    }

    public static void ThrowBlob(uint uid, Vector3 target)
    {
        ObjectData data = ObjectData.Get(uid);
        if (data == null || data.model == null) { return; }

        HubMutantCreature hubMutant = data.model.GetComponent<HubMutantCreature>();
        if (hubMutant == null) { return; }

        hubMutant.InstThrowBlob(uid, target);
    }
    void InstThrowBlob(uint uid, Vector3 target)
    {
        // Spawns the blob at the arm, marks it isClient and aims it by sending SetTarget to its
        // components.
        GameObject HubMutantBlob_ = Instantiate(HubMutantBlob, Arm.transform.position, new Quaternion(0, 0, 0, 0));
        HubMutantBlobScript thisBlob = HubMutantBlob_.GetComponent<HubMutantBlobScript>();
        thisBlob.uid = uid;
        thisBlob.isClient = true;
        HubMutantBlob_.SendMessage("SetTarget", target);
    }
    void CreateBlob(bool canSeeTarget)
    {
        HubMutantControl.HubMutantBlob(canSeeTarget);
        // target.position is captured now, so the coroutine still has a destination if the target
        // is lost during the delay.
        StartCoroutine(CreateBlobCoroutine(target.position, canSeeTarget));
    }
    IEnumerator CreateBlobCoroutine(Vector3 Destination, bool canSeeTarget)
    {
        yield return new WaitForSeconds(1.5f);
        if (canSeeTarget)
        {
            GameObject HubMutantBlob_ = Instantiate(HubMutantBlob,
                                                    Arm.transform.position,
                                                    new Quaternion(0, 0, 0, 0));
            HubMutantBlobScript thisBlob = HubMutantBlob_.GetComponent<HubMutantBlobScript>();
            thisBlob.uid = uid;
            // A live target is read again so the throw aims where it is after the delay, and the
            // same point is sent to WorldSync.ThrowBlob.
            if (target != null)
            {
                HubMutantBlob_.SendMessage("SetTarget", target.position);
                WorldSync.ThrowBlob(uid, target.position);
            }
            else
            {
                HubMutantBlob_.SendMessage("SetTarget", Destination);
                WorldSync.ThrowBlob(uid, Destination);
            }
        }
        else
        {
            // For a put-down the blob appears one unit in front of the creature, and only the uid
            // is reported.
            GameObject HubMutantBlob_ = Instantiate(HubMutantBlob,
                                                    transform.position + transform.forward,
                                                    new Quaternion(0, 0, 0, 0));
            HubMutantBlobScript thisBlob = HubMutantBlob_.GetComponent<HubMutantBlobScript>();
            thisBlob.uid = uid;
            WorldSync.PutBlob(uid);
        }
        yield return new WaitForEndOfFrame();
    }

    public static void PutBlob(uint uid)
    {
        ObjectData data = ObjectData.Get(uid);
        if (data == null || data.model == null) { return; }

        HubMutantCreature hubMutant = data.model.GetComponent<HubMutantCreature>();
        if (hubMutant == null) { return; }

        hubMutant.InstPutBlob();
    }
    void InstPutBlob()
    {
        GameObject HubMutantBlob_ = Instantiate(HubMutantBlob,
                                                transform.position + transform.forward,
                                                new Quaternion(0, 0, 0, 0));
        HubMutantBlobScript thisBlob = HubMutantBlob_.GetComponent<HubMutantBlobScript>();
        thisBlob.uid = uid;
        thisBlob.isClient = true;
    }
}
