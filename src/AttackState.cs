/*
 * Animator state behaviour that, on entering an attack, opens one named AttackTrigger for 0.2
 * seconds partway through the clip and then reports the end of the attack to control. The current
 * variant picks both the trigger name and the timing fraction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackState : RandomState
{
	[Header("Ignore type mistmach, only for triggers renaming")]
	public AttackTrigger[] triggers;
	public List<string> triggersNames;
	public List<int> variantsTrigger;
	public List<float> activateTimes;

	AIWalker walker;
	void Awake () 
	{
		// Cleared so that the first OnStateEnter collects the triggers from the animator's
		// hierarchy.
		triggers = null;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		if (triggers == null)
			triggers = animator.GetComponentsInChildren<AttackTrigger>();
		control.StartCoroutine(Attacking(stateInfo.length));
		walker = animator.GetComponent<AIWalker> ();

	}

	AttackTrigger GetTrigger()
	{
		if (triggersNames.Count == 0) return null;
		// variantsTrigger maps the variant to an index into triggersNames; the first trigger whose
		// object name matches wins.
		string triggerName = triggersNames [variantsTrigger[variant]];
		foreach (AttackTrigger at in triggers)
		{
			if (at.name == triggerName)
			{
				return at;
			}
		}
		return null;
	}

	IEnumerator Attacking(float time)
	{
		// Example: a 1.5 s clip with fraction 0.4 waits 0.6 s, keeps the trigger active for 0.2 s,
		// then waits 0.7 s, so EndOfAttackState comes at the clip's length.
		yield return new WaitForSeconds(time * activateTimes[variant]);
		AttackTrigger trigger = GetTrigger();
		if (trigger != null) trigger.Active(true, false);
		yield return new WaitForSeconds(0.2f);
		if (trigger != null) trigger.Active(false, false);
		yield return new WaitForSeconds(time * (1f - activateTimes[variant]) - 0.2f);
		control.EndOfAttackState();
	}
}
