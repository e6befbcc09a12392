/*
 * On each tick while enabled, adds the named effect when the actor's accumulated change in one
 * stat reaches a delta threshold, or when the stat's pure value plus that change reaches an
 * absolute value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class ConditionalEffect : EffectBehaviour
{
	private StatType type;
	private string effectId;
	private float delta;
	private float value;
	
	public ConditionalEffect(Dictionary<string, string> param) : base(param)
	{
		type = Stat.Type(param["stat"]);
		effectId = param["effect"];
		if (param.ContainsKey("delta"))
			delta = float.Parse(param["delta"], CultureInfo.InvariantCulture) * Effect.deltaTime;
		if (param.ContainsKey("value"))
			value = float.Parse(param["value"], CultureInfo.InvariantCulture);
	}

	protected override IEnumerator Performing()
	{
		while (enable)
		{
			yield return Effect.waitUpdate;
			var totalDelta = actor.GetDelta(type);
			if (delta > 0 && totalDelta >= delta)
				actor.AddEffect(effectId);
			
			var stat = actor.Get(type);
			// A value left at 0 turns this check off. Both checks can add the effect in the same
			// tick.
			if (stat != null && value > 0 && stat.pure + totalDelta >= value)
				actor.AddEffect(effectId);
		}
	}
}
