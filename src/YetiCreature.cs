/*
 * Gives the yeti creature its behaviour. Health regenerates in steps, and each tick hands control
 * to the first applicable state factory. The yeti's hunt state chooses between three skills (roar,
 * rage and jump), a melee attack, a sprint and pathfinding. Each skill plays locally on the yeti's
 * YetiCreatureControl and is broadcast through WorldSync. The static YetiRoar, YetiSkill and
 * CreateRock methods look the yeti up by uid and replay the same animations and rock spawns on the
 * receiving side. A roar drops 24 rocks spread over about 2.4 seconds, and each rock is sent on
 * its own.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class YetiCreature : Creature
{
    protected float lastRegenTime = 0;
    protected float RegenTime = 1;

    protected YetiCreatureControl yeticontrol;

    /// <summary>
    /// Reading this is true once ingoreTime has passed since the last regen stamp. Setting it
    /// always clears the target. Setting true stamps the current time, which holds regen off for
    /// another ingoreTime. Setting false resets the stamp to 0, so regen is allowed again at once.
    /// </summary>
    public bool CanRegen
    {
        get { return Time.time > lastRegenTime + ingoreTime; }
        set
        {
            SetTarget(null);
            lastRegenTime = value ? Time.time : 0;
        }
    }

    /// <summary>
    /// Each pass first tries regen, whether or not the creature is active. If the creature is
    /// active and alive, it then runs one state update to completion before waiting waitUpdate.
    /// </summary>
    protected override IEnumerator Updating()
    {
        while (enabled)
        {

            if (CanRegen)
            {
                HealthRegen();
            }

            if (active && !isDead)
            {
                // First() takes the earliest applicable factory in the order set by
                // GenerateStateFactories, so that order is a priority list.
                state = StateFactories.First(f => f.Applicable()).GetState();
                yield return state.Updating();
            }

            yield return waitUpdate;
        }
    }

    /// <summary>
    /// The order is the priority: Escape outranks Friendly, which outranks the yeti hunt, then
    /// Patrol, then Idle.
    /// </summary>
    protected override IEnumerable<BaseStateFactory> GenerateStateFactories()
    {
        var list = new List<BaseStateFactory>();
        list.Add(new EscapeStateFactory(this));
        list.Add(new FriendlyStateFactory(this));
        list.Add(new YetiHuntStateFactory(this));
        list.Add(new PatrolStateFactory(this));
        list.Add(new IdleStateFactory(this));

        return list;
    }

    protected void HealthRegen()
    {
        if(health != null && healthMax != null)
        {
            if (health.value < healthMax.value)
            {
                // Each tick adds 2% of max health, for example 10 per tick when healthMax is 500.
                // The stamp on the next line spaces the ticks ingoreTime apart, and while health
                // is below max nothing else is needed.
                health.value += healthMax.value / 50;
                lastRegenTime = Time.time;
            }
        }
        
    }

    /// <summary>
    /// Builds YetiHuntState in place of the base hunt state, so the hunt slot in the priority list
    /// gets the yeti's skill set.
    /// </summary>
    protected class YetiHuntStateFactory : HuntStateFactory
    {
        private readonly YetiCreature yetiCreature;

        public YetiHuntStateFactory(YetiCreature creature) : base(creature)
        {
            this.yetiCreature = creature;
        }

        protected override BaseState CreateState() {
            return new YetiHuntState(yetiCreature);
        }
    }

    private float lastYetiRoarTime;

    private float lastYetiRageTime;

    private float lastYetiJumpTime;

    public GameObject YetiRock;

    protected class YetiHuntState : Creature.HuntState
    {
        private readonly YetiCreature yeti;
        private float lastYetiRoarTime;
        private float lastYetiRageTime;
        private float lastYetiJumpTime;


        /// <summary>
        /// The skill timers start at construction, so the first roar comes at least 10 s after the
        /// state is built, the first rage 12 s after and the first jump 6 s after. Every skill also
        /// waits 2 s after either of the other two.
        /// </summary>
        public YetiHuntState(YetiCreature yeti) : base(yeti)
        {

            this.yeti = yeti;
            lastYetiRoarTime = Time.time;
            lastYetiRageTime = Time.time;
            lastYetiJumpTime = Time.time;

        }

        public override IEnumerator Updating()
        {
                // The target is picked again on every update, and the distance below is measured
                // to that choice.
                yeti.SetTarget(yeti.ClosestEasyEnemy);
            float distance = Vector3.Distance(yeti.position, yeti.target.position);

            // Roar check: the target is more than 2 units away, the roar is off cooldown, and
            // Random.Range(0, 100) < 10 gives a 10% roll. The rock drop is started before the
            // animation and the network message.
            if (yeti.canAttack && distance > 2 && Time.time > (lastYetiRoarTime + 10) && Random.Range(0, 100) < 10 && Time.time > (lastYetiRageTime + 2) && Time.time > (lastYetiJumpTime + 2))
            {
                yeti.Stop();
                lastYetiRoarTime = Time.time;
                yeti.InstRocks();
                yeti.yeticontrol.YetiRoar();
                WorldSync.YetiRoar(yeti.uid);
                yield break;
            }

            // Rage adds the YetiRage effect only if it is not already present, but the animation,
            // the timer and the broadcast happen every time. The true flag tells receivers to play
            // the power-up and not the jump.
            if (yeti.canAttack && distance > 2 && Time.time > lastYetiRageTime + 12 && Random.Range(0, 100) < 10 && Time.time > (lastYetiRoarTime + 2) && Time.time > (lastYetiJumpTime + 2))
            {
                yeti.Stop();
                if(yeti.GetEffect("YetiRage") == null)
                {
                    yeti.AddEffect("YetiRage", true);
                }
                yeti.yeticontrol.YetiPowerUp();
                lastYetiRageTime = Time.time;
                WorldSync.YetiSkill(yeti.uid, yeti.target.position, true);
                yield break;
            }

            // Inside the 5 to 12 unit band the update always ends here, even when the jump is not
            // taken. A target in this band therefore never reaches the melee, sprint or
            // pathfinding branches below.
            if (yeti.canAttack && distance > 5 && distance < 12)
            {
                if (yeti.ClearToTarget(distance, 90f, true)
                    && Time.time > (lastYetiJumpTime + 6) && Random.Range(0, 100) < 10 && Time.time > (lastYetiRageTime + 2) && Time.time > (lastYetiRoarTime + 2))
                {
                    yeti.Stop();
                    yeti.AddEffect("YetiStunResist", true);
                    lastYetiJumpTime = Time.time;
                    yeti.yeticontrol.YetiJump(yeti.target.position);
                    WorldSync.YetiSkill(yeti.uid, yeti.target.position, false);
                }
               yield break;
            }
            
            // Only a target closer than attackRange gets here. The update ends even when the
            // attack is not allowed, so the yeti waits there and does not move.
            if (distance < yeti.attackRange.value)
            {
                if (yeti.canAttack && yeti.ClearToTarget(distance, 30f, true))
                {
                    yeti.AttackTarget();
                }
                yield break;
            }

            // The sprint band is 80% to 110% of sprintRange, so with sprintRange 15 it runs from
            // 12 to 16.5 units.
            if (yeti.canSprint &&
                distance > (yeti.sprintRange.value * 0.8f) &&
                distance < (yeti.sprintRange.value * 1.1f) && 
                yeti.ClearToTarget(yeti.sprintRange.value, 30f, false) && Time.time > (lastYetiJumpTime + 2) && Time.time > (lastYetiRageTime + 2) && Time.time > (lastYetiRoarTime + 2))
            {
                // No sprint starts against an Actor that carries the effect whose id equals
                // warming. A target that is not an Actor is always sprinted at.
                if (!(yeti.target is Actor) || !(yeti.target as Actor).effects.Any(e => e.id == yeti.warming))
                {
                    yeti.control.AttackSprint(yeti.target.position);
                    yeti.lastSprintTime = Time.time;
                    WorldSync.Attack(yeti.uid, yeti.target.position, true);
                }
                yield break;
            }

            // The fallback is to move toward the target when none of the branches above took the
            // update.
            if (yeti.canFind)
            {
                yield return yeti.Finding(yeti.target, 0f);

                yield break;
            }

        }
    }

    protected override void Awake()
    {
        base.Awake();

        head = GetComponentInChildren<AIDetection>().transform.localPosition;
        yeticontrol = control as YetiCreatureControl;

    }


    /// <summary>
    /// Replays a broadcast skill on a receiving client: true plays the power-up and false plays the
    /// jump toward the target. The update returns quietly when the uid has no data or model.
    /// </summary>
    public static void YetiSkill(uint uid, Vector3 target, bool isPowerUp)
    {
        ObjectData data = ObjectData.Get(uid);

        if (data == null || data.model == null)
            return;

        YetiCreature self = data.model as YetiCreature;

        float distance = Vector3.Distance(self.position, target);

        if (isPowerUp)
        {
            self.yeticontrol.YetiPowerUp();
        }
        else
        {
            self.yeticontrol.YetiJump(target);
        }

    }

    public static void YetiRoar(uint uid)
    {
        ObjectData data = ObjectData.Get(uid);

        if (data == null || data.model == null)
            return;

        YetiCreature self = data.model as YetiCreature;
        self.yeticontrol.YetiRoar();
    }

    private struct XYpos
    {
        public float x, y;
    }

    private XYpos[] posList;

    private float RockPeriod = 0.1f;

    /// <summary>
    /// Waits 1 s, then drops 24 rocks 0.1 s apart from 100 units above the yeti's height. Each
    /// offset comes from a circle of radius 3.
    /// </summary>
    IEnumerator InstRocksCoroutine()
    {
        yield return new WaitForSeconds(1f);

        if (YetiRock == null)
        {
            yield break;
        }

        posList = new XYpos[24];

        bool posValid = false;

        int posInt = 0;

        int players;
        // A snapshot, so a player dying or leaving during the 2.4 s cannot shrink the list under
        // the index drawn below.
        var enemies = ClosestEasyEnemies.ToList();
        if (enemies != null)
            players = enemies.Count;
        else
            players = 0;


        while (posInt < 24)
        {
            var rockPos = UnityEngine.Random.insideUnitCircle * 3;

            // The candidate is rejected if it rounds to the same integer cell as any earlier rock.
            // Unfilled slots are zero, so any draw that rounds to (0,0) is also redrawn.
            foreach (XYpos xy in posList)
            {
                if (System.Convert.ToInt32(xy.x) == System.Convert.ToInt32(rockPos.x) && System.Convert.ToInt32(xy.y) == System.Convert.ToInt32(rockPos.y))
                {
                    posValid = true;
                }
            }

            if (!posValid)
            {
                posList[posInt].x = rockPos.x;
                posList[posInt].y = rockPos.y;

                Vector3 pos;
                // With enemies present, the first players*3 rocks land within 2 units of a random
                // enemy (3 / 1.5), and later ones within 9 units. With 2 enemies, for example, the
                // first 6 rocks are close. With no enemies, all rocks land within 12 units of the
                // yeti.
                if (players > 0)
                {
                    var target = enemies[UnityEngine.Random.Range(0, players)];
                    if (posInt < players * 3)
                        pos = new Vector3(target.transform.position.x + rockPos.x / 1.5f, transform.position.y + 100, target.transform.position.z + rockPos.y / 1.5f);
                    else
                        pos = new Vector3(target.transform.position.x + rockPos.x * 3, transform.position.y + 100, target.transform.position.z + rockPos.y * 3);
                }
                else
                    pos = new Vector3(transform.position.x + rockPos.x * 4, transform.position.y + 100, transform.position.z + rockPos.y * 4);

                Instantiate(YetiRock, pos, new Quaternion(0, 0, 0, 0));
                posInt += 1;
                // Each rock is sent with its final position, so receivers spawn it at the same
                // point through CreateRock.
                WorldSync.CreateRock(uid, pos);
                yield return new WaitForSeconds(RockPeriod);
            }
            else
                posValid = false;
        }

        yield return new WaitForEndOfFrame();
    }

    void InstRocks()
    {
        StartCoroutine(InstRocksCoroutine());
    }

    /// <summary>
    /// Receiver side of a rock broadcast. It spawns only the rock prefab of the yeti found by uid,
    /// and its falling is left to that prefab.
    /// </summary>
    public static void CreateRock(uint uid, Vector3 rockPos)
    {
        ObjectData data = ObjectData.Get(uid);

        if (data == null || data.model == null)
            return;

        YetiCreature self = data.model.GetComponent<YetiCreature>();

        if (self == null)
            return;
        
        Instantiate(self.YetiRock, rockPos, new Quaternion(0, 0, 0, 0));
    }
}
