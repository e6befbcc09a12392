/*
 * Effect that changes one actor stat. Once it is applied, bonus goes to the stat's pure value,
 * which Done undoes. Value goes to the stat's current value and is not undone. Then, on every
 * update while active, delta is added. For the "TastyFood" effect, the per-update gain instead
 * scales the delta of the actor's "Starvation" effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatEffect : EffectBehaviour
{
    /// <summary>
    /// White with alpha 200/255, about 0.78.
    /// </summary>
    public static Color defaultColor = new Color(1, 1, 1, 200f / 255);

    public StatType type;
    public float value;
    public float bonus;
    public float delta;
    public Color color = defaultColor;

    private string effectId;
    private Stat stat;

    public StatEffect(Dictionary<string, string> param) : base(param)
    {
        type = (StatType) System.Enum.Parse(typeof(StatType), param["stat"]);
        if (param.ContainsKey("color"))
            ColorUtility.TryParseHtmlString(param["color"], out color);
        if (param.ContainsKey("value")) value = float.Parse(param["value"], System.Globalization.CultureInfo.InvariantCulture);
        if (param.ContainsKey("bonus")) bonus = float.Parse(param["bonus"], System.Globalization.CultureInfo.InvariantCulture);
        // The parsed delta is halved, so "delta": "2" adds 1 per update.
        if (param.ContainsKey("delta")) delta = float.Parse(param["delta"], System.Globalization.CultureInfo.InvariantCulture) * .5f;
        if (param.ContainsKey("effect")) effectId = param["effect"];
    }

    protected override System.Collections.IEnumerator Performing()
    {
        yield return null;
        if (!enable || actor.isDead) yield break;

        stat = actor.Get(type);
        if (stat == null) yield break;

        stat.pure += bonus;
        stat.value += value;
        stat.Changed();

        StatEffect starvationEffect = null;
        // Only the first behaviour of the last "Starvation" effect is read, and without one
        // TastyFood adds nothing per update.
        if (effectId == "TastyFood")
        {
            foreach (var effect in actor.effects)
            {
                if (effect.id == "Starvation")
                    starvationEffect = effect.behaviours[0] as StatEffect;
            }
        }

        while (enable)
        {
            if (active && effectId == "TastyFood")
            {
                if (starvationEffect != null)
                    stat.value += Mathf.Abs(starvationEffect.delta * delta / 100);
            }
            else if(active)
                stat.value += delta;
            yield return Effect.waitUpdate;
        }
    }

    //ends
    public override void Done()
    {
        base.Done();
        // Stat is null when Performing never reached the stat lookup, so there is nothing to undo.
        if (stat == null) return;
        stat.pure -= bonus;
        stat.Changed();
    }
}
