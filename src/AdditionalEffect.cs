/*
 * Adds the effect named by "effect" to the actor once, with a percent chance taken from "chance",
 * which defaults to 100.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdditionalEffect : EffectBehaviour
{
	private string effectId;
	private int chance;

	public AdditionalEffect(Dictionary<string, string> param) : base(param)
	{
		effectId = param["effect"];
		if (param.ContainsKey("chance"))
			chance = int.Parse(param["chance"]);
		else
			chance = 100;
	}

	protected override IEnumerator Performing()
	{
		yield return null;
		// Integer Random.Range gives 0 to 99, so a chance of 100 always passes, a chance of 25
		// passes on 0 to 24, and a chance of 0 never passes.
		if (Random.Range(0, 100) < chance)
			actor.AddEffect(effectId);
	}
}
