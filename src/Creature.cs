/*
 * Drives an AI creature by classifying the objects around it and repeatedly choosing a behaviour
 * state for it. Each tick, the Updating coroutine asks the state factories, in priority order, for
 * the first one that applies. It takes that factory's cached or new state and runs the state's
 * Updating step. Targets are sorted into friend, easy enemy, hard enemy or neutral by combining
 * three things: domestication ownership, the target's Attractor, and a timed list of temporary
 * enemies fed by hits and by the owner's enemies. Animation changes go to CreatureControl and are
 * sent through WorldSync. The static uid methods apply received changes without sending them
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Creature : AIWalker
{
    /// <summary>
    /// When set, TemporaryEnemiesTargetType ranks a temporary enemy as HardEnemy, otherwise as
    /// EasyEnemy. Hard enemies are what the Escape and Growl factories react to; easy enemies are
    /// what Eat and Hunt pick from.
    /// </summary>
    [SerializeField]
    bool attacksTemporaryEnemies;

    #region temporary enemies

    /// <summary>
    /// Seconds an enemy stays temporary after its last hit or sighting. GenerateStateFactories also
    /// reuses this value, 10, as a follow radius.
    /// </summary>
    const float temporaryEnemyDuration = 10f;
    /// <summary>
    /// Maps each temporary enemy to the Time.time it last attacked or was last seen by Vision.
    /// </summary>
    Dictionary<ObjectModel, float> _temporaryEnemies = new Dictionary<ObjectModel, float>();
    /// <summary>
    /// Time.time of the last pruning pass, so the pass runs at most once per frame.
    /// </summary>
    float lastTemporaryEnemiesUpdate;

    /// <summary>
    /// Rebuilt lazily on each enumeration. The owner comes first, then live temporary enemies, then
    /// Vision targets nearest first. Union drops duplicates, and dead objects are filtered out at
    /// the end.
    /// </summary>
    IEnumerable<ObjectModel> VisibleTargets
    {
        get
        {
            var visible = Vision.VisibleTargetsDistanceOrdered.Select(i => i.Model);
            var targets = TemporaryEnemies.Union(visible);
            Player owner = DomesticateCreaturesManager.GetInstance().GetCreatureOwner(uid);
            if (owner != null)
            {
                // The owner is included even when Vision does not see it, so a domesticated
                // creature can always classify and follow it.
                targets = new List<ObjectModel> { owner }.Union(targets);
            }
            return targets.Where(t => !t.isDead);
        }
    }

    /// <summary>
    /// Each of these re-enumerates VisibleTargets and re-runs MyTargetType on every target, then
    /// sorts by squared distance, which avoids square roots and keeps the same order.
    /// </summary>
    protected IEnumerable<ObjectModel> ClosestFriends => VisibleTargets.Where(a => MyTargetType(a) == TargetType.Friend).OrderBy(t => (t.transform.position - transform.position).sqrMagnitude);
    protected IEnumerable<ObjectModel> ClosestHardEnemies => VisibleTargets.Where(a => MyTargetType(a) == TargetType.HardEnemy).OrderBy(t => (t.transform.position - transform.position).sqrMagnitude);
    public IEnumerable<ObjectModel> ClosestEasyEnemies => VisibleTargets.Where(a => MyTargetType(a) == TargetType.EasyEnemy).OrderBy(t => (t.transform.position - transform.position).sqrMagnitude);

    protected ObjectModel ClosestFriend { get { return ClosestFriends.FirstOrDefault(); } }
    protected ObjectModel ClosestEasyEnemy { get { return ClosestEasyEnemies.FirstOrDefault(); } }
    protected ObjectModel ClosestHardEnemy { get { return ClosestHardEnemies.FirstOrDefault(); } }

    /// <summary>
    /// Stamps the enemy with the current time, overwriting any older stamp, and prunes expired
    /// entries.
    /// </summary>
    void AddTemporaryEnemy(ObjectModel enemy)
    {
        _temporaryEnemies[enemy] = Time.time;
        UpdateTemporaryEnemies();
    }

    private void UpdateTemporaryEnemies()
    {
        // The guard also stops recursion: the TemporaryEnemies getter used below calls back into
        // this method, which then returns at once because the time was stored first.
        if (lastTemporaryEnemiesUpdate == Time.time)
        {
            return;
        }
        lastTemporaryEnemiesUpdate = Time.time;
        // Keys are copied to a list because the dictionary values are written inside the loop.
        foreach (var i in _temporaryEnemies.Keys.ToList())
        {
            // An enemy still in sight has its stamp refreshed, so it only starts to expire once it
            // is out of view.
            if (Vision.VisibleTargetsDistanceOrdered.Any(t=>t==i.GetComponent<Attractor>()))
            {
                _temporaryEnemies[i] = Time.time;
            }
        }
        // Drops every key that TemporaryEnemies no longer yields. For example, an enemy stamped at
        // t=100 and unseen since is removed at t=110.5, because 10.5 is not below 10. The list is
        // materialised before removal so the lazy query is not read while the dictionary changes.
        var excepts = _temporaryEnemies.Keys.Except(TemporaryEnemies).ToList();
        foreach(var except in excepts)
        {
            _temporaryEnemies.Remove(except);
        }

    }

    /// <summary>
    /// Yields the enemies stamped within the last 10 seconds. For an owned creature, it adds the
    /// owner's LastEnemies entries that are under 10 seconds old.
    /// </summary>
    IEnumerable<ObjectModel> TemporaryEnemies
    {
        get
        {
            UpdateTemporaryEnemies();
            var enemies = _temporaryEnemies.Where(e => Time.time-e.Value < temporaryEnemyDuration).Select(e => e.Key);
            Player owner = DomesticateCreaturesManager.GetInstance().GetCreatureOwner(uid);
            if (owner != null)
            {
                // Owner entries are filtered by age here but never stored in _temporaryEnemies, so
                // they vanish from this list as soon as the owner's own timestamps age past 10
                // seconds.
                var ownerKilledEnemies = owner.LastEnemies.Where(enemy => Time.time-enemy.Value < temporaryEnemyDuration).Select(e => e.Key);
                enemies = ownerKilledEnemies.Union(enemies);
            }
            return enemies;
        }
    }

    #endregion

    /// <summary>
    /// The creature itself is always a friend. A target that is not an Actor is classed by its
    /// Attractor alone. An Actor gets the best of the domestication, Attractor and temporary-enemy
    /// verdicts.
    /// </summary>
    public virtual TargetType MyTargetType(ObjectModel target)
    {
        if (target == this)
        {
            return TargetType.Friend;
        }
        var domesticateCreatureTargetType = DomesticateCreatureTargetType(target);
        var attractorTargetType = AttractorTargetType(target);
        // The domestication verdict is computed above but has no effect on non-Actors.
        if (!(target is Actor))
        {
            return attractorTargetType;
        }
        var temporaryEnemiesTargetType = TemporaryEnemiesTargetType(target);

        var arry = new[] { domesticateCreatureTargetType, attractorTargetType, temporaryEnemiesTargetType };
        return GetBest(arry);
    }
    
    /// <summary>
    /// Any Friend verdict wins outright. Otherwise the highest value in TargetType's declared order
    /// is returned, so a single enemy verdict outranks Neutral ones.
    /// </summary>
    private TargetType GetBest(params TargetType[] args)
    {
        if (args.Any(a => a == TargetType.Friend))
        {
            return TargetType.Friend;
        }
        return args.Max();
    }

    /// <summary>
    /// Only Player targets of an owned creature get a verdict: the owner is a Friend and any other
    /// player is a HardEnemy. In every other case the result is Neutral.
    /// </summary>
    private TargetType DomesticateCreatureTargetType(ObjectModel target)
    {
        var player = target.GetComponent<Player>();
        Player owner = DomesticateCreaturesManager.GetInstance().GetCreatureOwner(uid);
        return player != null && owner != null ? owner == player ? TargetType.Friend : TargetType.HardEnemy : TargetType.Neutral;
    }

    /// <summary>
    /// Objects without an Attractor are Neutral. Otherwise the Attractor decides how it appears to
    /// this creature.
    /// </summary>
    private TargetType AttractorTargetType(ObjectModel target)
    {
        var attractor = target.GetComponent<Attractor>();
        return attractor == null ? TargetType.Neutral : attractor.GetTargetTypeForEnemy(this);
    }

    /// <summary>
    /// Neutral unless the target is currently among TemporaryEnemies.
    /// </summary>
    private TargetType TemporaryEnemiesTargetType(ObjectModel target)
    {
        if (TemporaryEnemies.Contains(target))
        {
            // A temporary enemy that is itself someone's domesticated creature is treated as
            // Neutral, so owned creatures are never chosen as targets through this path.
            var owner = DomesticateCreaturesManager.GetInstance().GetCreatureOwner(target.uid);
            var isDomesticateCreature = owner != null;
            if (isDomesticateCreature)
            {
                return TargetType.Neutral;
            }
            return attacksTemporaryEnemies ? TargetType.HardEnemy : TargetType.EasyEnemy;
        }
        return TargetType.Neutral;
    }

    #region domestication
    /// <summary>
    /// Looked up on each read from the domestication manager by uid. It is null for a wild
    /// creature.
    /// </summary>
    public Player Owner
    {
        get { return DomesticateCreaturesManager.GetInstance().GetCreatureOwner(uid); }
    }

    /// <summary>
    /// True only when the owner's uid matches the local player's uid.
    /// </summary>
    public bool IsLocal
    {
        get
        {
            var _owner = Owner;
            return _owner != null && _owner.uid == Player.local.uid;
        }
    }

    /// <summary>
    /// Null when the manager has no info for this uid. Otherwise it resolves the stored follower
    /// uid through ObjectData.Get.
    /// </summary>
    public ObjectData Follower
    {
        get
        {
            var info = DomesticateCreaturesManager.GetInstance().GetCreatureInfo(uid);
            return info == null ? null : ObjectData.Get(info.Value.followerUid);
        }
    }

    /// <summary>
    /// Without a visible friend this returns the creature's own position. The distance is then
    /// zero, so no FollowFriends factory applies.
    /// </summary>
    Vector3 FriendFollowPosition()
    {
        var friend = ClosestFriend;
        return friend == null ? position : friend.position;
    }

    #endregion

    #region states

    /// <summary>
    /// A behaviour the creature holds while its factory keeps it current. It is constructed for its
    /// side effects (stopping, starting animations), attached when it becomes the state, then
    /// detached and disposed when replaced.
    /// </summary>
    protected abstract class BaseState : IDisposable
    {
        public readonly string name;
        protected readonly Creature creature;

        public bool Disposed { get; private set; }

        public BaseState(string name, Creature creature)
        {
            this.name = name;
            this.creature = creature;
        }

        /// <summary>
        /// Nothing is attached while inactive. Effects come either from an id equal to the state
        /// name or from one prefixed by the creature id, and each adds the effect under its own
        /// id.
        /// </summary>
        public virtual void Attach()
        {
            if (!creature.active)
            {
                return;
            }
            if (Effect.Has(this.name))
            {
                creature.AddEffect(this.name, true);
            }
            if (Effect.Has(creature.id + this.name))
            {
                creature.AddEffect(creature.id + this.name, true);
            }
        }

        /// <summary>
        /// Finishes the same two effect ids Attach may have added, passing whether the creature is
        /// active.
        /// </summary>
        public virtual void Detach()
        {
            if (Effect.Has(this.name))
            {
                creature.FinishEffect(this.name, creature.active);
            }
            if (Effect.Has(creature.id + this.name))
            {
                creature.FinishEffect(creature.id + this.name, creature.active);
            }
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Runs one step of the state per tick of the creature's loop. States that yield break do
        /// nothing that tick.
        /// </summary>
        public abstract IEnumerator Updating();

        /// <summary>
        /// Reported through Creature.InBattle.
        /// </summary>
        public abstract bool InBattle();

        /// <summary>
        /// Movement to run when the creature is called back to a point; states that yield break
        /// ignore the call.
        /// </summary>
        public abstract IEnumerator ReturnCall(Vector3 target);

        protected virtual void DoDispose()
        {
        }

        /// <summary>
        /// Safe to call more than once. The state setter disposes a state that has already disposed
        /// itself, and DoDispose must not run twice.
        /// </summary>
        public void Dispose()
        {
            if (!Disposed)
            {
                DoDispose();
                Disposed = true;
            }
        }
    }

    /// <summary>
    /// Decides whether one behaviour applies and produces its state, caching the last one produced.
    /// </summary>
    protected abstract class BaseStateFactory
    {
        protected readonly Creature creature;
        protected BaseState LastState;

        public abstract bool Applicable();

        public BaseStateFactory(Creature creature)
        {
            this.creature = creature;
        }

        /// <summary>
        /// Returns the same instance until it is disposed. This keeps the state setter's equality
        /// check true tick after tick, so the constructor's side effects run once per stay in the
        /// state.
        /// </summary>
        public BaseState GetState()
        {
            if (LastState != null && !LastState.Disposed)
            {
                return LastState;
            }
            return LastState = CreateState();
        }

        protected abstract BaseState CreateState();
    }

    protected IEnumerable<BaseStateFactory> StateFactories { get; private set; }

    /// <summary>
    /// List order is priority: Updating takes the first factory whose Applicable is true. Idle
    /// always applies, so it must stay last as the fallback.
    /// </summary>
    protected virtual IEnumerable<BaseStateFactory> GenerateStateFactories()
    {
        var result = new List<BaseStateFactory>();

        // A friend farther than 18 units outranks everything, including escaping.
        result.Add(new FollowFriendsStateFactory(18f, this));

        result.Add(new EscapeStateFactory(o => o.GetComponent<Player>() == null, this));

        result.Add(new FriendlyStateFactory(this));

        result.Add(new EscapeStateFactory(o => o.GetComponent<Player>() != null, this));

        // Follow again at radius 10, but only after escaping, friendliness and growling have been
        // ruled out.
        result.Add(new FollowFriendsStateFactory(temporaryEnemyDuration, this));

        result.Add(new GrowlStateFactory(this));

        result.Add(new RandomEscapeStateFactory(this));

        result.Add(new EatStateFactory(this));

        result.Add(new HuntStateFactory(this));

        // At radius 5, following only beats patrolling and idling.
        result.Add(new FollowFriendsStateFactory(5f, this));

        result.Add(new PatrolStateFactory(this));

        result.Add(new IdleStateFactory(this));

        return result;
    }

    /// <summary>
    /// Applies when edible food is within attack range.
    /// </summary>
    protected class EatStateFactory : BaseStateFactory
    {
        public EatStateFactory(Creature creature)
          : base(creature)
        {
        }

        /// <summary>
        /// Scans easy enemies nearest first and returns the first with an edible Attractor within
        /// attackRange. It returns null when there is none or the creature has no attack range
        /// stat.
        /// </summary>
        private Attractor PotentialFood()
        {
            return this.creature.ClosestEasyEnemies.Select(a =>
            {
                Stat attackRange = this.creature.attackRange;
                if (attackRange == null)
                    return null;
                // Squared distance is compared with the squared range. For example, with
                // attackRange 2, a target at distance 1.9 gives 3.61 < 4 and counts as in range.
                bool inRange = (this.creature.position - a.transform.position).sqrMagnitude < Math.Pow(attackRange.value, 2.0);
                if (!inRange)
                    return null;
                Attractor component = a.GetComponent<Attractor>();
                if (component == null || !component.CanBeEaten)
                    return null;
                return component;
            }).Where(i => i != null).FirstOrDefault();
        }

        public override bool Applicable()
        {
            return this.PotentialFood() != null;
        }

        protected override BaseState CreateState()
        {
            // Looks up the food again at creation time rather than reusing the value Applicable
            // found.
            return new EatState(this.PotentialFood(), this.creature);
        }
    }

    /// <summary>
    /// Stands still for three seconds, then consumes the food and ends itself.
    /// </summary>
    protected class EatState : BaseState
    {
        internal readonly Attractor food;
        private readonly float eatStart;
        private const float eatDuration = 3f;

        internal EatState(Attractor food, Creature creature)
          : base("Eat", creature)
        {
            // The animation start is also sent through WorldSync by EatStart.
            creature.Stop();
            this.food = food;
            this.eatStart = Time.time;
            creature.EatStart();
        }

        public override bool InBattle()
        {
            return false;
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            this.creature.EatStop();
        }

        public override IEnumerator ReturnCall(Vector3 target)
        {
            yield break;
        }

        public override IEnumerator Updating()
        {
            // Once three seconds have passed, the food is eaten and the state disposes itself. The
            // next tick's GetState then builds a fresh state from whichever factory applies.
            if (Time.time - this.eatStart >= eatDuration)
            {
                this.Eat();
                this.Dispose();
            }
            yield break;
        }

        /// <summary>
        /// Applies the results of eating in order: the eaten event, then an effect named after the
        /// food's id if one exists, then the end of the attack state, and finally removal of the
        /// food.
        /// </summary>
        private void Eat()
        {
            Debug.Log(this.creature.id + " have eaten " + this.food.Model.id);
            // FriendlyStateFactory listens here to start its friendly window.
            if (this.creature.OnEatenSomething != null)
                this.creature.OnEatenSomething(this.food);
            if (Effect.Has(this.food.Model.id))
                this.creature.AddEffect(this.food.Model.id, true);
            this.creature.control.EndOfAttackState();
            // Items are eaten through ItemModel; any other model is removed outright.
            ItemModel component = this.food.Model.GetComponent<ItemModel>();
            if (component != null)
                component.Eat();
            else
                this.food.Model.Remove();
        }
    }

    /// <summary>
    /// Flees from the nearest hard enemy accepted by the optional filter. A null filter accepts all
    /// hard enemies.
    /// </summary>
    protected class EscapeStateFactory : BaseStateFactory
    {
        private readonly Func<ObjectModel, bool> escapeTargetFilter;
        /// <summary>
        /// Each escape factory keeps its own timer, so the player and non-player escape entries
        /// time out independently.
        /// </summary>
        private float lastTimeSawEscapeTarget;

        public EscapeStateFactory(Creature creature)
          : this(null, creature)
        {
        }

        public EscapeStateFactory(Func<ObjectModel, bool> escapeTargetFilter, Creature creature)
          : base(creature)
        {
            this.escapeTargetFilter = escapeTargetFilter;
        }

        private ObjectModel Enemy()
        {
            IEnumerable<ObjectModel> objectModels = this.creature.ClosestHardEnemies;
            if (this.escapeTargetFilter != null)
                objectModels = objectModels.Where(this.escapeTargetFilter);
            return objectModels.FirstOrDefault();
        }

        /// <summary>
        /// Stays applicable for 2 seconds after the last sighting. For example, with the enemy last
        /// seen at t=50, escaping continues until t=52 even with nothing in view.
        /// </summary>
        public override bool Applicable()
        {
            if (this.Enemy() != null)
                this.lastTimeSawEscapeTarget = Time.time;
            // The timer starts at 0, so during the first 2 seconds of play this returns true even
            // if no enemy has been seen.
            return Time.time - this.lastTimeSawEscapeTarget < 2f;
        }

        protected override BaseState CreateState()
        {
            // The enemy can be null here if it was lost during the grace period. The state then
            // does nothing until it is replaced.
            return new EscapeState(this.Enemy(), this.creature);
        }
    }

    /// <summary>
    /// Runs directly away from one enemy, whose live position is read on every step.
    /// </summary>
    protected class EscapeState : BaseState
    {
        private readonly ObjectModel enemy;

        public EscapeState(ObjectModel enemy, Creature creature)
          : base("Escape", creature)
        {
            this.enemy = enemy;
            creature.Stop();
            // Clearing the target drops any pursuit the creature had.
            creature.SetTarget(null);
        }

        public override IEnumerator Updating()
        {
            // A new escape point is chosen only when the previous path has finished.
            if (this.creature.hasPath || this.enemy == null)
            {
                yield break;
            }
            // Heads escapeRange units along the line from the enemy through the creature. With
            // detection 10 (range 15), an enemy at the origin and the creature at (3,0,0), the
            // goal is (18,0,0).
            Vector3 away = this.creature.position - this.enemy.position;
            yield return this.creature.Finding(this.creature.position + away.normalized * this.creature.escapeRange, 0.25f);
        }

        public override bool InBattle()
        {
            return false;
        }

        public override IEnumerator ReturnCall(Vector3 target)
        {
            yield break;
        }
    }

    /// <summary>
    /// Applies when the closest friend is farther away than the radius.
    /// </summary>
    protected class FollowFriendsStateFactory : BaseStateFactory
    {
        private readonly float radius;

        public FollowFriendsStateFactory(float radius, Creature creature)
          : base(creature)
        {
            this.radius = radius;
        }

        public override bool Applicable()
        {
            // Compared squared: with radius 5 and a friend 6 units away, 36 > 25 applies.
            return (this.creature.FriendFollowPosition() - this.creature.position).sqrMagnitude > Mathf.Pow(this.radius, 2f);
        }

        protected override BaseState CreateState()
        {
            return new FollowFriendsState(this.radius, this.creature);
        }
    }

    /// <summary>
    /// Targets the closest friend and wanders to random points near it.
    /// </summary>
    protected class FollowFriendsState : BaseState
    {
        private const float friendFindingInterval = 0.5f;
        private const float friendPatrolInnerRadius = 4f;

        public FollowFriendsState(float radius, Creature creature)
          : base("FollowFriends", creature)
        {
            // The target is fixed at creation; it is not updated while the state lasts.
            creature.SetTarget(creature.ClosestFriend);
        }

        public override bool InBattle()
        {
            return false;
        }

        public override IEnumerator Updating()
        {
            if (this.creature.hasPath)
            {
                yield break;
            }
            // Picks a point within 4 units of the friend's current position, only once the
            // previous path is done.
            Vector3 destination = Vector3Extension.Random(this.creature.FriendFollowPosition(), friendPatrolInnerRadius);
            yield return this.creature.Finding(destination, friendFindingInterval);
        }

        public override IEnumerator ReturnCall(Vector3 target)
        {
            yield break;
        }
    }

    /// <summary>
    /// Applies for 10 seconds after a wild creature eats food marked Domesticate.
    /// </summary>
    protected class FriendlyStateFactory : BaseStateFactory
    {
        private const float friendlyTime = 10f;
        /// <summary>
        /// Starting at float.MinValue makes the time difference huge, so the factory does not apply
        /// before the first such meal.
        /// </summary>
        private float lastEatTime = float.MinValue;

        public FriendlyStateFactory(Creature creature) : base(creature)
        {
            // The handler is attached for the creature's lifetime, once per factory created.
            creature.OnEatenSomething += food =>
            {
                if (food.Domesticate)
                {
                    lastEatTime = Time.time;
                }
            };
        }

        /// <summary>
        /// Owned creatures never become friendly this way.
        /// </summary>
        public override bool Applicable()
        {
            var ownerFriendly = DomesticateCreaturesManager.GetInstance().GetCreatureOwner(this.creature.uid) != null;
            var timeElapsedSinceFriendlyEat = Time.time - lastEatTime < friendlyTime;
            return !ownerFriendly && timeElapsedSinceFriendlyEat;
        }

        protected override BaseState CreateState()
        {
            return new FriendlyState(this.creature);
        }
    }

    /// <summary>
    /// Holds still and shows the domesticate button for this creature.
    /// </summary>
    protected class FriendlyState : BaseState
    {
        private readonly float friendlyEnd;
        private const float friendlyTime = 10f;

        public FriendlyState(Creature creature)
          : base("Friendly", creature)
        {
            creature.Stop();
            this.friendlyEnd = Time.time + friendlyTime;
            // The button is closed again in DoDispose when the state is replaced.
            DomesticateButton.Create(creature.uid, true);
        }

        protected override void DoDispose()
        {
            DomesticateButton.Close(this.creature.uid, true);
            base.DoDispose();
        }

        public override bool InBattle()
        {
            return false;
        }

        public override IEnumerator ReturnCall(Vector3 target)
        {
            // Walks to the called point, unlike most states.
            yield return this.creature.Finding(target, 0f);
        }

        public override IEnumerator Updating()
        {
            yield break;
        }
    }

    /// <summary>
    /// Applies to owned creatures that smell a hard enemy.
    /// </summary>
    protected class GrowlStateFactory : BaseStateFactory
    {
        public GrowlStateFactory(Creature creature) : base(creature)
        {
        }

        /// <summary>
        /// Null for creatures without a Smell detection. Otherwise it is the nearest smelled target
        /// classed as HardEnemy.
        /// </summary>
        private Attractor GrowlTarget()
        {
            if (this.creature.Smell == null)
                return null;
            return this.creature.Smell.VisibleTargetsDistanceOrdered.FirstOrDefault(c => this.creature.MyTargetType(c.Model) == TargetType.HardEnemy);
        }

        public override bool Applicable()
        {
            var ownerFriendly = DomesticateCreaturesManager.GetInstance().GetCreatureOwner(this.creature.uid) != null;
            return ownerFriendly && this.GrowlTarget() != null;
        }

        protected override BaseState CreateState()
        {
            return new GrowlState(this.GrowlTarget(), this.creature);
        }
    }

    /// <summary>
    /// Stops and growls; start and stop are both sent through WorldSync.
    /// </summary>
    protected class GrowlState : BaseState
    {
        private readonly Attractor target;

        public GrowlState(Attractor target, Creature creature)
          : base("Growl", creature)
        {
            this.target = target;
            creature.Stop();
            creature.GrowlStart();
        }

        public override bool InBattle()
        {
            // Counts as battle even though the creature does not move or attack.
            return true;
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            this.creature.GrowlStop();
        }

        public override IEnumerator ReturnCall(Vector3 target)
        {
            yield break;
        }

        public override IEnumerator Updating()
        {
            yield break;
        }
    }

    /// <summary>
    /// Applies when the creature has an attack range and some easy enemy is visible.
    /// </summary>
    protected class HuntStateFactory : BaseStateFactory
    {
        public HuntStateFactory(Creature creature) : base(creature)
        {
        }

        protected override BaseState CreateState()
        {
            return new HuntState(this.creature);
        }

        /// <summary>
        /// ClosestEasyEnemy already excludes dead targets through VisibleTargets. The attackRange
        /// check is also what lets HuntState read attackRange.value.
        /// </summary>
        public override bool Applicable()
        {
            var canAttack = creature.attackRange != null;
            var someEnemyClose = creature.ClosestEasyEnemy != null && !creature.ClosestEasyEnemy.isDead;

            return canAttack && someEnemyClose;
        }
    }

    /// <summary>
    /// Each step re-aims at the nearest easy enemy, then attacks, sprints or chases, in that order.
    /// </summary>
    protected class HuntState : BaseState
    {
        public HuntState(Creature creature) : base("Hunt", creature)
        {
        }

        /// <summary>
        /// The hunt sound is requested on every step.
        /// </summary>
        public override IEnumerator Updating()
        {
            creature.sound.Ambient(SoundType.Hunt, 10f);
            // Re-targeting every step lets the creature switch to a closer prey mid-hunt.
            creature.SetTarget(creature.ClosestEasyEnemy);
            if (creature.target == null || creature.target.isDead)
            {
                yield break;
            }
            var distance = Vector3.Distance(creature.position, creature.target.position);
            var inAttackRange = distance < creature.attackRange.value;
            // Sprinting needs a distance in a window around sprintRange. With sprintRange 10 that
            // is more than 8 and less than 11. The cooldown in canSprint and a clear line also
            // apply.
            var inSprintRange = distance > creature.sprintRange.value * 0.8f && distance < creature.sprintRange.value * 1.1f;
            var sprintPossible = creature.canSprint && inSprintRange && creature.ClearToTarget(creature.sprintRange.value, 30f, false);
            // A target carrying the warming effect is never sprinted at.
            var targetWarming = creature.target is Actor && (creature.target as Actor).effects.Any(e => e.id == creature.warming);
            // The target must be within 1 unit of height either way.
            var sameLevel = creature.target.position.y < creature.transform.position.y + 1f && creature.target.position.y > creature.transform.position.y - 1f;

            // Attacking has priority. Out of cooldown or with a blocked line, the step ends
            // without moving closer.
            if (inAttackRange)
            {
                var clear = creature.ClearToTarget(distance, 30f, true);
                Debug.Log(creature.DebugId + " in attack range, can attack " + creature.canAttack + " clear " + clear);
                if (creature.canAttack && clear)
                {
                    creature.AttackTarget();
                }
                yield break;
            }
            // Inside the sprint window the step ends here even when warming or height forbids the
            // sprint, so the creature waits rather than walks in.
            if (sprintPossible)
            {
                // The sprint is played locally, its time starts the 3 second cooldown, and it is
                // sent as a sprint attack through WorldSync.
                if (!targetWarming && sameLevel)
                {
                    creature.control.AttackSprint(creature.target.position);
                    creature.lastSprintTime = Time.time;
                    WorldSync.Attack(creature.uid, creature.target.position, true);
                }
                yield break;
            }
            // Only when no attack or sprint applies does the creature path toward the target, and
            // only if it can find paths.
            if (!creature.canFind)
            {
                yield break;
            }
            yield return creature.Finding(creature.target, 0f);
        }

        public override bool InBattle()
        {
            return true;
        }

        public override IEnumerator ReturnCall(Vector3 target)
        {
            yield break;
        }
    }

    /// <summary>
    /// The fallback that guarantees the factory search always finds a state.
    /// </summary>
    protected class IdleStateFactory : BaseStateFactory
    {
        public IdleStateFactory(Creature creature) : base(creature)
        {
        }

        /// <summary>
        /// Always true, so any factory listed after it can never be chosen.
        /// </summary>
        public override bool Applicable()
        {
            return true;
        }

        protected override BaseState CreateState()
        {
            return new IdleState(this.creature);
        }
    }

    /// <summary>
    /// Stands still, with an optional idle sound.
    /// </summary>
    protected class IdleState : BaseState
    {
        private readonly float idleEnd;
        private const float idleTime = 5f;

        public IdleState(Creature creature)
          : base("Idle", creature)
        {
            creature.Stop();
            // With idleSoundChance 0.4, about four in ten idle entries play the sound.
            if (UnityEngine.Random.value < creature.idleSoundChance)
                creature.sound.Play(SoundType.Idle, 10f);
            // Idle lasts 2.5 to 7.5 seconds: idleTime scaled by 0.5 plus a random value in 0..1.
            this.idleEnd = Time.time + idleTime * (0.5f + UnityEngine.Random.value);
        }

        public override IEnumerator Updating()
        {
            yield break;
        }

        public override bool InBattle()
        {
            return false;
        }

        public override IEnumerator ReturnCall(Vector3 target)
        {
            yield return this.creature.Finding(target, 0f);
        }
    }

    /// <summary>
    /// Alternates patrol bursts of up to 6 seconds with at least 10 seconds between starts.
    /// </summary>
    protected class PatrolStateFactory : BaseStateFactory
    {
        private float lastPatrolStartTime;
        private const float startPeriod = 10f;
        private const float duration = 6f;

        private PatrolState LastPatrolState
        {
            get
            {
                return this.LastState as PatrolState;
            }
        }

        public PatrolStateFactory(Creature creature) : base(creature)
        {
        }

        protected override BaseState CreateState()
        {
            this.lastPatrolStartTime = Time.time;
            return new PatrolState(this.creature);
        }

        public override bool Applicable()
        {
            PatrolState lastPatrolState = this.LastPatrolState;
            // Keeps an ongoing patrol for 6 seconds. For example, one started at t=20 stays
            // applicable until t=26 while it is still the current state.
            bool flag1 = lastPatrolState != null && this.creature.state == lastPatrolState && Time.time - lastPatrolState.startTime < duration;
            // A new patrol may begin more than 10 seconds after the last one was created. The
            // timer starts at 0, so the first patrol can only happen after 10 seconds of game
            // time.
            bool flag2 = Time.time - this.lastPatrolStartTime > startPeriod;
            if (this.creature.canPatrolRandomly)
                return flag1 || flag2;
            return false;
        }
    }

    /// <summary>
    /// Walks to random points within the creature's detection range.
    /// </summary>
    protected class PatrolState : BaseState
    {
        public readonly float startTime;

        public PatrolState(Creature creature)
          : base("Patrol", creature)
        {
            creature.Stop();
            this.startTime = Time.time;
        }

        /// <summary>
        /// Virtual so subclasses can patrol a different radius.
        /// </summary>
        protected virtual float PatrolRange()
        {
            return this.creature.detection.value;
        }

        public override IEnumerator Updating()
        {
            if (this.creature.hasPath)
            {
                yield break;
            }
            yield return this.creature.Finding(Vector3Extension.Random(this.creature.position, this.PatrolRange()), 0f);
        }

        public override bool InBattle()
        {
            return false;
        }

        public override IEnumerator ReturnCall(Vector3 target)
        {
            yield return this.creature.Finding(target, 0f);
        }
    }

    /// <summary>
    /// Applies to wild creatures that are hurt or are being driven off.
    /// </summary>
    protected class RandomEscapeStateFactory : BaseStateFactory
    {
        private const string WARMING_EFFECT_ID = "Warming";

        public RandomEscapeStateFactory(Creature creature) : base(creature)
        {
        }

        /// <summary>
        /// Checks run in order and the first match decides: owned creatures never flee this way,
        /// then low health, then warming effects, then a torch hit.
        /// </summary>
        public override bool Applicable()
        {
            if (this.creature.Owner != null)
            {
                return false;
            }

            // For example, health 20 with escapeHealth 30 triggers fleeing.
            if (this.creature.health.value < this.creature.escapeHealth.value)
            {
                return true;
            }

            if (this.creature.GetEffect(WARMING_EFFECT_ID) != null
              || this.creature.GetEffect("WarmingLeave") != null)
            {
                return true;
            }

            // A torch hit only counts for creatures with escapeOnTorchHit set.
            return this.creature.GetEffect("TorchHit") != null && this.creature.escapeOnTorchHit;
        }

        protected override BaseState CreateState()
        {
            return new RandomEscapeState(this.creature);
        }
    }

    /// <summary>
    /// Flees aimlessly with the wounded animation, which is stopped again in DoDispose.
    /// </summary>
    protected class RandomEscapeState : BaseState
    {
        public RandomEscapeState(Creature creature)
          : base("RandomEscape", creature)
        {
            creature.SetTarget(null);
            creature.WoundedStart();
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            this.creature.WoundedStop();
        }

        public override bool InBattle()
        {
            return true;
        }

        public override IEnumerator ReturnCall(Vector3 target)
        {
            yield break;
        }

        public override IEnumerator Updating()
        {
            if (this.creature.hasPath)
            {
                yield break;
            }
            // Picks a random point within escapeRange of its own position, not away from any
            // particular threat.
            yield return this.creature.Finding(Vector3Extension.Random(this.creature.position, this.creature.escapeRange), 0f);
        }
    }

    #endregion

    /// <summary>
    /// These static uid handlers act on the local control only. They do not call WorldSync, unlike
    /// the instance methods below, so applying a received change does not send it again.
    /// </summary>
    public static void GrowlStart(uint uid)
    {
        var data = ObjectData.Get(uid);
        // The bool test on data.model uses Unity's object check, so a destroyed model is skipped
        // as if it were null.
        if (data == null || !data.model || !(data.model is Creature))
        {
            return;
        }
        var creature = data.model as Creature;
        creature.control.GrowlStart();
    }

    public static void GrowlStop(uint uid)
    {
        ObjectData data = ObjectData.Get(uid);
        if (data == null || !data.model || !(data.model is Creature))
        {
            return;
        }
        var creature = data.model as Creature;
        creature.control.GrowlStop();
    }

    public static void WoundedStart(uint uid)
    {
        ObjectData data = ObjectData.Get(uid);
        if (data == null || !data.model || !(data.model is Creature))
        {
            return;
        }
        var creature = data.model as Creature;
        creature.control.WoundedStart();
    }

    public static void WoundedStop(uint uid)
    {
        ObjectData data = ObjectData.Get(uid);
        if (data == null || !data.model || !(data.model is Creature))
        {
            return;
        }
        var creature = data.model as Creature;
        creature.control.WoundedStop();
    }

    public static void EatStop(uint uid)
    {
        ObjectData data = ObjectData.Get(uid);
        if (data == null || !data.model || !(data.model is Creature))
        {
            return;
        }
        var creature = data.model as Creature;
        creature.control.EatStop();
    }

    public static void EatStart(uint uid)
    {
        ObjectData data = ObjectData.Get(uid);
        if (data == null || !data.model || !(data.model is Creature))
        {
            return;
        }
        var creature = data.model as Creature;
        creature.control.EatStart();
    }

    /// <summary>
    /// A sprint is played wherever the target is, while a normal attack only plays if the target is
    /// within this copy's attackRange.
    /// </summary>
    public static void Attack(uint uid, Vector3 target, bool isSprint)
    {
        var data = ObjectData.Get(uid);
        if (data == null || !data.model || !(data.model is Creature))
        {
            return;
        }
        var creature = data.model as Creature;
        float dist = Vector3.Distance(creature.position, target);
        if (isSprint)
        {
            creature.control.AttackSprint(target);
        }
        else if (dist < creature.attackRange.value)
        {
            creature.control.Attack();
        }
    }
    
    /// <summary>
    /// Hides the base control with its CreatureControl type. It is set in Awake by casting the base
    /// control.
    /// </summary>
    protected new CreatureControl control;
    /// <summary>
    /// Seconds the body stays a ragdoll before Dying turns it off and starts disappearing.
    /// </summary>
    protected float ragdollTime = 5f;

    protected float disappearTime = 2f;

    public List<ItemDrop> drops;
    public bool canPatrolRandomly = true;
    protected float idleSoundChance = 0.4f;
    protected float restTime = 6f;
    protected float lastSprintTime;
    protected float sprintCooldown = 3f;
    /// <summary>
    /// One instance is reused for every tick of the update loop.
    /// </summary>
    protected WaitForSeconds waitUpdate = new WaitForSeconds(0.1f);
    public bool escapeOnTorchHit;

    /// <summary>
    /// Backing field for state; change it only through the setter so the detach, dispose and attach
    /// sequence runs.
    /// </summary>
    private BaseState currentState;

    /// <summary>
    /// Setting the same instance does nothing. Otherwise the old state is detached and disposed
    /// before the new one attaches, and the update loop is restarted. Setting null ends the current
    /// state without a replacement.
    /// </summary>
    protected BaseState state
    {
        get { return this.currentState; }
        set
        {
            if (currentState == value)
                return;

            if (currentState != null)
            {
                currentState.Detach();
                currentState.Dispose();
            }

            currentState = value;

            if (currentState != null)
            {
                this.currentState.Attach();
            }

            this.RestartUpdate();
        }
    }

    public Stat detection
    {
        get { return this.Get(StatType.Detection); }
    }

    public Stat experience
    {
        get { return this.Get(StatType.Experience); }
    }

    public Stat Satiety
    {
        get { return this.Get(StatType.Satiety); }
    }

    protected string critStateEffectId = "CritState";
    protected float ingoreTime = 2f;

    protected string warming = "Warming";

    /// <summary>
    /// True for ingoreTime seconds after being set true. For example, set at t=30 it holds until
    /// t=32. Setting either value clears the target; false resets the time to 0.
    /// </summary>
    public bool isIgnoring
    {
        get { return Time.time < lastIgnoreTime + ingoreTime; }
        set
        {
            this.SetTarget(null);
            lastIgnoreTime = value ? Time.time : 0f;
        }
    }

    protected Stat escapeHealth { get { return this.Get(StatType.EscapeHealth); } }
    protected Stat attackRange { get { return this.Get(StatType.AttackRange); } }
    protected Stat sprintRange { get { return this.Get(StatType.SprintRange); } }

    protected bool canAttack { get { return this.control.CanAttack; } }
    /// <summary>
    /// A sprint is allowed when attacking is possible and more than sprintCooldown seconds have
    /// passed since the last sprint.
    /// </summary>
    protected bool canSprint { get { return this.control.CanAttack && Time.time > this.lastSprintTime + this.sprintCooldown; } }
    /// <summary>
    /// Flee distance is 1.5 times detection; with detection 10 that is 15 units.
    /// </summary>
    protected float escapeRange { get { return this.detection.value * 1.5f; } }

    /// <summary>
    /// Vision and Smell resolve their detections lazily on first use.
    /// </summary>
    protected AIDetection Vision
    {
        get
        {
            InitDetection();
            return m_Vision;
        }
    }
    protected AIDetection Smell
    {
        get
        {
            InitDetection();
            return m_Smell;
        }
    }

    private bool m_DetectionInit;
    private AIDetection m_Vision;
    private AIDetection m_Smell;

    protected float lastIgnoreTime;

    /// <summary>
    /// Picks the vision and smell detections from child components once; the flag is set before the
    /// search so the warnings also appear only once.
    /// </summary>
    void InitDetection()
    {
        if (m_DetectionInit)
        {
            return;
        }
        m_DetectionInit = true;
        var detections = GetComponentsInChildren<AIDetection>();
        if (detections.Length == 0)
        {
            Debug.LogWarning(DebugId + " got no detections!");
            return;
        }
        // With a single detection it becomes vision and Smell stays null, which also disables
        // growling.
        if (detections.Length == 1)
        {
            m_Vision = detections[0];
        }
        else
        {
            // With several detections, vision is the child named Detection. If that is missing,
            // the first detection is used and smell is not searched for.
            m_Vision = detections.FirstOrDefault(d => d.gameObject.name == "Detection");
            if (m_Vision == null)
            {
                m_Vision = detections[0];
                Debug.LogWarning(DebugId + " got several detections, but no customary vision detection!");
            }
            else
            {
                m_Smell = detections.FirstOrDefault(d => d.gameObject.name == "Smell");
                if (m_Smell == null)
                {
                    Debug.LogWarning(DebugId + " got several detections, but couldn't find smell!");
                }
            }
        }
    }

    /// <summary>
    /// The state factories are built here so they exist before any update loop runs.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.head = Vision.transform.localPosition;
        this.control = base.control as CreatureControl;
        StateFactories = GenerateStateFactories();
    }

    /// <summary>
    /// Restores satiety from the domestication holder, if any, before subscribing, so the restored
    /// value is not echoed back.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        if (Satiety != null)
        {
            var holder = DomesticateCreaturesManager.GetInstance().GetCreatureHolder(uid);
            if (holder != null)
            {
                Satiety.value = holder.CreatureInfo.Value.Satiety;
            }
            // Each later change is pushed to the holder by SatietyChanged; OnDestroy removes the
            // handler.
            Satiety.onChange += SatietyChanged;
        }
    }

    private void OnDestroy()
    {
        if (Satiety != null)
        {
            Satiety.onChange -= SatietyChanged;
        }
    }

    /// <summary>
    /// Wild creatures have no holder, so their changes are ignored.
    /// </summary>
    private void SatietyChanged(Stat satiety)
    {
        var holder = DomesticateCreaturesManager.GetInstance().GetCreatureHolder(uid);
        if (holder == null)
        {
            return;
        }
        holder.UpdateSatiety(satiety);
    }

    public override void Load(ObjectData data)
    {
        base.Load(data);
        // In multiplayer the network copy registers with the CreatureManager once the uid is known.
        var creatureTransform = GetComponent<CreatureTransform>();
        if (creatureTransform != null)
            creatureTransform.Enabled(true);
        // Reloading restarts the update loop.
        this.RestartUpdate();
    }

    /// <summary>
    /// The loop stops when the component is disabled, so it is restarted on every enable.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        this.RestartUpdate();
    }

    /// <summary>
    /// After normal damage handling, the attacker is marked as a temporary enemy for 10 seconds,
    /// which feeds the escape, hunt and growl choices.
    /// </summary>
    public override float GetHit(ObjectModel attacker, Vector3 point, float damage, bool isCrit, bool sync = true)
    {
        var result = base.GetHit(attacker, point, damage, isCrit, sync);
        AddTemporaryEnemy(attacker);
        return result;
    }

    /// <summary>
    /// Adds CritState once when health falls below a quarter and the effect is not already present.
    /// </summary>
    protected override void HealtChanged(Stat health)
    {
        if (healthPercent < 0.25f && !effects.Any(e => e.id == critStateEffectId))
            this.AddEffect("CritState", false);
        base.HealtChanged(health);
    }

    /// <summary>
    /// Runs once per death. Drops, state cleanup and layer changes happen before base.Die, and then
    /// the follow-up steps run.
    /// </summary>
    public override void Die()
    {
        if (this.isDead)
        {
            return;
        }
        if (this.active)
        {
            var itemDrops = new List<Item>();
            // Each drop entry is rolled against the current effects and gives at most one item.
            foreach (var drop in drops)
            {
                if (drop.IsDropped(this.effects))
                {
                    itemDrops.Add(new Item(drop.id, 1));
                }
            }
            StartCoroutine(DroppingAfterDeath(itemDrops, dropPosition));
        }
        // Clearing the state detaches its effects and disposes it, which stops the eat, growl or
        // wounded animations.
        this.state = null;
        // The body moves from layer 14 to 16, and OnPush swaps them back.
        base.gameObject.layer = 16;
        var colls = GetComponentsInChildren<Collider>();
        if (colls != null)
        {
            foreach (var coll in colls)
            {
                if (coll.gameObject.layer == 14)
                {
                    coll.gameObject.layer = 16;
                }
            }
        }
        
        base.Die();
        this.StartCoroutine(this.Dying());
        Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.Kill, id, false, false);
        if (Owner != null)
        {
            DomesticateCreaturesManager.GetInstance().Undomesticate(uid, true);
        }
        // Respawn is queued in single player or by the host only.
        if (MultiplayerManager.instance == null || MultiplayerManager.instance.isHost)
        {
            Respawner.Instance.QueueForRespawn(id, uid);
        }
    }

    /// <summary>
    /// Reverses the layer changes from Die and disables CreatureTransform, which Load enables
    /// again.
    /// </summary>
    public override void OnPush()
    {
        this.gameObject.layer = 14;
        var colls = GetComponentsInChildren<Collider>();
        if (colls != null)
        {
            foreach (var coll in colls)
            {
                if (coll.gameObject.layer == 16)
                {
                    coll.gameObject.layer = 14;
                }
            }
        }
        var creatureTransform = GetComponent<CreatureTransform>();
        if (creatureTransform != null)
            creatureTransform.Enabled(false);
        base.OnPush();
    }

    /// <summary>
    /// Waits ragdollTime seconds, turns off the ragdoll if any, then disappears over disappearTime
    /// seconds.
    /// </summary>
    protected IEnumerator Dying()
    {
        yield return new WaitForSeconds(ragdollTime);
        if (this.ragdoll != null)
            this.ragdoll.Active(false);
        yield return this.Disappearing(disappearTime);
    }

    /// <summary>
    /// Starts with an empty handler so raising it never finds null.
    /// </summary>
    protected event Action<Attractor> OnEatenSomething = a => {};

    /// <summary>
    /// False when there is no state.
    /// </summary>
    public bool InBattle()
    {
        return this.state != null && this.state.InBattle();
    }

    Coroutine updateCoroutine;

    /// <summary>
    /// Stops the running loop before starting another, so only one update loop runs at a time.
    /// </summary>
    private void RestartUpdate()
    {
        if (updateCoroutine != null)
        {
            this.StopCoroutine(updateCoroutine);
        }
        updateCoroutine = this.StartCoroutine(Updating());
    }

    /// <summary>
    /// The first frame is skipped by waiting for its end. Then, while the component is enabled,
    /// each tick chooses and runs a state and waits 0.1 seconds. Inactive or dead creatures only
    /// wait.
    /// </summary>
    protected virtual IEnumerator Updating()
    {
        yield return new WaitForEndOfFrame();
        while (enabled)
        {
            if (this.active && !isDead)
            {
                // The first applicable factory wins. Because GetState returns its cached instance,
                // the same state continues unless a higher factory applies or the state has
                // disposed itself.
                this.state = StateFactories.First(f=>f.Applicable()).GetState();
                if (state != null)
                {
                    // The state's step runs as a nested coroutine, so a pathfinding step delays
                    // the next tick until it finishes.
                    yield return state.Updating();
                }
            }
            yield return this.waitUpdate;
        }
    }
    
    /// <summary>
    /// Needs a target. The attack is played locally and sent as a non-sprint attack at the target's
    /// position.
    /// </summary>
    protected virtual void AttackTarget()
    {
        this.Stop();
        this.control.Attack();
        WorldSync.Attack(this.uid, this.target.position, false);
    }

    /// <summary>
    /// These instance methods act locally and also send the change through WorldSync; the static
    /// uid methods are their receiving side.
    /// </summary>
    protected void EatStart()
    {
        this.Stop();
        this.control.EatStart();
        WorldSync.EatStart(this.uid);
    }

    protected void EatStop()
    {
        this.Stop();
        this.control.EatStop();
        WorldSync.EatStop(this.uid);
    }

    protected void GrowlStart()
    {
        this.control.GrowlStart();
        WorldSync.GrowlStart(this.uid);
    }

    protected void GrowlStop()
    {
        this.control.GrowlStop();
        WorldSync.GrowlStop(this.uid);
    }

    protected void WoundedStart()
    {
        this.control.WoundedStart();
        WorldSync.WoundedStart(this.uid);
    }

    protected void WoundedStop()
    {
        this.control.WoundedStop();
        WorldSync.WoundedStop(this.uid);
    }

    /// <summary>
    /// Adds the current state's name in front of the base description during play.
    /// </summary>
    public override string DebugDesc
    {
        get
        {
            if (!Application.isPlaying)
            {
                return base.DebugDesc;
            }
            var stateDesc = this.state == null ? "NO STATE" : this.state.name;
            return stateDesc + "|" + base.DebugDesc;
        }
    }

    /// <summary>
    /// Draws a line to each visible target, coloured green for easy enemies, red for hard enemies,
    /// blue for friends and gray for neutral targets.
    /// </summary>
    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();
        foreach (var target in VisibleTargets)
        {
            switch (this.MyTargetType(target))
            {
                case TargetType.EasyEnemy:
                    Gizmos.color = Color.green;
                    break;
                case TargetType.HardEnemy:
                    Gizmos.color = Color.red;
                    break;
                case TargetType.Friend:
                    Gizmos.color = Color.blue;
                    break;
                case TargetType.Neutral:
                    Gizmos.color = Color.gray;
                    break;
            }
            Gizmos.DrawLine(this.transform.position, target.transform.position);
        }
    }

    /// <summary>
    /// Delegates to the current state, so a state must be set. The Friendly, Idle and Patrol states
    /// walk to the point, and the rest ignore the call.
    /// </summary>
    public IEnumerator ReturnCall(Vector3 target)
    {
        return state.ReturnCall(target);
    }
}
