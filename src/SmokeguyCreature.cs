/*
 * Drives the smokeguy phantom, with a short-range hunt, a 30-unit patrol radius and a shrink-away
 * death. State changes made through AddEffect first finish any other state effect, so only one is
 * active at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SmokeguyCreature : Creature
{
    public Transform mesh;
    public ParticleSystem death;
    protected override IEnumerable<BaseStateFactory> GenerateStateFactories()
    {
        var states = new List<BaseStateFactory>();
        states.Add(new EscapeStateFactory(this));
        states.Add(new FriendlyStateFactory(this));
        states.Add(new SmokeguyHuntStateFactory(this));
        states.Add(new SmokeguyPatrolStateFactory(this));
        states.Add(new IdleStateFactory(this));

        return states;
    }

    protected class SmokeguyHuntStateFactory : HuntStateFactory
    {
        private readonly SmokeguyCreature smokeguyCreature;
        public SmokeguyHuntStateFactory(SmokeguyCreature creature) : base(creature)
        {
            smokeguyCreature = creature;
        }
        protected override BaseState CreateState()
        {
            return new SmokeguyHuntState(smokeguyCreature);
        }
    }

    protected class SmokeguyHuntState : HuntState
    {
        readonly SmokeguyCreature smokeguy;
        public SmokeguyHuntState(SmokeguyCreature smokeguy) : base(smokeguy)
        {
            this.smokeguy = smokeguy;
        }
        /// <summary>
        /// Each call targets the closest easy enemy. It attacks if that enemy is in range with a
        /// clear 30-degree line, otherwise it pathfinds toward it.
        /// </summary>
        public override IEnumerator Updating()
        {
            smokeguy.sound.Ambient(SoundType.Hunt);
            smokeguy.SetTarget(smokeguy.ClosestEasyEnemy);
            var distance = Vector3.Distance(smokeguy.position, smokeguy.target.position);

            if (distance < smokeguy.attackRange.value)
            {
                if (smokeguy.canAttack && smokeguy.ClearToTarget(distance, 30))
                    smokeguy.AttackTarget();
            }

            else if (smokeguy.canFind)
                yield return smokeguy.Finding(smokeguy.target);
        }
    }

    protected class SmokeguyPatrolStateFactory : PatrolStateFactory
    {
        readonly SmokeguyCreature smokeguyCreature;
        public SmokeguyPatrolStateFactory(SmokeguyCreature creature) : base(creature)
        {
            smokeguyCreature = creature;
        }
        protected override BaseState CreateState()
        {
            return new SmokeguyPatrolState(smokeguyCreature);
        }
    }

    protected class SmokeguyPatrolState : PatrolState
    {
        public SmokeguyPatrolState(SmokeguyCreature smokeguy) : base(smokeguy) { }
        protected override float PatrolRange()
        {
            return 30;
        }
    }
    public override Effect AddEffect(string effectId, bool sync = true)
    {
        // When the new effect is a state name, every state effect is finished, both plain and
        // prefixed with this creature's id, before the new one is added. For example, adding
        // "Hunt" while "Patrol" is active ends "Patrol" first.
        var stateNames = new[] { "Eat", "Escape", "FollowFriends", "Friendly", "Growl", "Hunt", "Idle", "Patrol", "RandomEscape" };
        if (stateNames.Contains(effectId))
        {
            foreach (var s in stateNames)
            {
                if (Effect.Has(s))
                {
                    FinishEffect(s, active);
                }
                if (Effect.Has(id + s))
                {
                    FinishEffect(id + s, active);
                }
            }
        }

        return base.AddEffect(effectId, sync);

    }

    public override void Die()
    {
        // The shrink coroutine is started before base.Die, so it runs alongside the normal death
        // handling.
        StartCoroutine(Death());
        foreach (var i in auras)
        {
            i.enabled = false;
        }
        base.Die();
    }
    private IEnumerator Death()
    {
        death.Play(true);
        var particles = GetComponentsInChildren<ParticleSystem>();
        // Scale drops from 1 to 0 at one unit per second, so particles and mesh vanish in about a
        // second of frames.
        for (var scale = 1f; scale > 0; scale -= Time.deltaTime / 1f)
        {
            foreach(var i in particles)
            i.transform.localScale = new Vector3(Mathf.Lerp(0, 1, scale), Mathf.Lerp(0, 1, scale), Mathf.Lerp(0, 1, scale));
            mesh.localScale = new Vector3(Mathf.Lerp(0, 1, scale), Mathf.Lerp(0, 1, scale), Mathf.Lerp(0, 1, scale));
            yield return new WaitForEndOfFrame();
        }
    }
}
