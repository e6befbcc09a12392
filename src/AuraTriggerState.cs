/*
 * Starts a coroutine on entering the animator state that waits a variant-specific fraction of the
 * clip, switches the named AuraTrigger on for 0.1 seconds, then ends the attack state and clears
 * the walker's node.
 */
using System.Collections;
using UnityEngine;

public class AuraTriggerState : RandomState {
	[Header("Ignore type mistmach, only for triggers renaming")]
	public AuraTrigger[] triggers;
	public System.Collections.Generic.List<string> triggersNames;
	public System.Collections.Generic.List<int> variantsTrigger;
	public System.Collections.Generic.List<float> activateTimes;
	private AIWalker walker;

	public AuraTriggerState() {

	}

	private void Awake() {
		// Clearing the array makes the first OnStateEnter fill it from the animator's children.
		triggers = null;
	}

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		base.OnStateEnter (animator, stateInfo, layerIndex);
		if (triggers == null) {
			triggers = animator.GetComponentsInChildren<AuraTrigger> ();
		}
		control.StartCoroutine (Attacking(stateInfo.length));
		walker = animator.GetComponent<AIWalker>();
	}

	private AuraTrigger GetTrigger() {
		if (triggersNames.Count == 0) return null;

		string triggerName = triggersNames [variantsTrigger [variant]];
		foreach (AuraTrigger t in triggers) {
			if (t.name == triggerName) {
				return t;
			}
		}
		return null;
	}

	IEnumerator Attacking(float time) {
		// With a 2-second clip and activateTimes[variant] of 0.5, the trigger turns on at 1
		// second.
		yield return new WaitForSeconds (time * activateTimes [variant]);
		AuraTrigger trigger = GetTrigger ();
		if (trigger != null) trigger.Active (true, false);
		yield return new WaitForSeconds (0.1f);
		if (trigger != null) trigger.Active (false, false);
		control.EndOfAttackState ();
		// walker is set after StartCoroutine, but the first yield lets it be assigned before this
		// line runs.
		walker.ClearNode ();
	}
}
