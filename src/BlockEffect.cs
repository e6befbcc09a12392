/*
 * Either finishes the named effect once (finish=true), or deactivates it on each half-second tick
 * while this effect is enabled and active, then reactivates it after this effect is disabled.
 */
using System.Collections;
using System.Collections.Generic;

public class BlockEffect : EffectBehaviour
{
	private string effectId;
	private bool finish;

	public BlockEffect(Dictionary<string, string> param) : base(param)
	{
		effectId = param["effect"];
		if (param.ContainsKey("finish"))
			finish = bool.Parse(param["finish"]);
	}

	protected override IEnumerator Performing()
	{
		yield return null;
		if (finish)
		{
			actor.FinishEffect(effectId);
			yield break;
		}
		while (enable)
		{
			if (active)
				actor.ActiveEffect(effectId, false);
			
			yield return Effect.waitUpdate;
		}

		// This runs once the loop sees enable turn false, even if active was already false.
		actor.ActiveEffect(effectId, true);
	}
}
