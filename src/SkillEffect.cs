/*
 * Effect that adds a bonus to the pure value of one actor stat. By default the bonus is added
 * once, and Done subtracts it. In forMove mode it looks up a learned skill of the local player
 * whose id contains the effect id. While the effect stays enabled, it adds bonus times that
 * skill's learned value only while the actor moves. The bonus is removed when the actor stops or
 * the effect ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffect : EffectBehaviour
{
    private StatType type;
    private float bonus;

    private float newPure;
    private bool forMove;
    private string effectId;

    private Stat stat;

    public SkillEffect(Dictionary<string, string> param) : base(param)
    {
        type = (StatType) Enum.Parse(typeof(StatType), param["stat"]);
        if (param.ContainsKey("bonus")) bonus = float.Parse(param["bonus"], System.Globalization.CultureInfo.InvariantCulture);
        if (param.ContainsKey("forMove")) forMove = bool.Parse(param["forMove"]);
        if (param.ContainsKey("effect")) effectId = param["effect"];
    }

    protected override IEnumerator Performing()
    {
        // Waiting one frame lets a Done called right after Perform cancel the effect before
        // anything is applied.
        yield return null;

        if (!enable || actor.isDead) yield break;

        stat = actor.Get(type);

        if (stat == null) yield break;

        if (forMove)
        {
            Skill skill = null;
            foreach (var learnedSkill in Player.local.learned)
            {
                // The last learned skill whose id contains effectId wins.
                if (learnedSkill.Key.id.Contains(effectId)) skill = learnedSkill.Key;
            }

            if (skill == null)
            {
                enable = active = false;
                yield break;
            }

            var activated = false;
            while (enable)
            {
                // For example, bonus 0.5 with a learned value of 3 gives 1.5 while moving.
                newPure = bonus * Player.local.learned[skill];

                if (actor.control.isMoving && !activated)
                {
                    activated = true;
                    stat.pure += newPure;
                }
                if (!actor.control.isMoving)
                {
                    if (activated)
                    {
                        activated = false;
                        stat.pure -= newPure;
                    }
                }
                yield return Effect.waitUpdate;
            }
            // The loop ends once Done lowers enable, so the moving bonus is removed here rather
            // than in Done.
            if (activated)
                stat.pure -= newPure;
            yield break;
        }

        // base
        stat.pure += bonus;
        // newPure records what was added so that Done subtracts the same amount.
        newPure += bonus;
        stat.Changed();
    }

    public override void Done()
    {
        base.Done();

        if (stat == null) return;

        if (forMove) return;

        stat.pure -= newPure;
        stat.Changed();
    }
}
