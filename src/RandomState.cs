/*
 * On state entry, picks a random variant and writes it, scaled to 0 to 1, into a float animator
 * parameter through the parent Control.
 */
using UnityEngine;

public class RandomState : StateMachineBehaviour {

	public string parameter;
	public int variants;
	public int variant;
	public float distance;

	protected Control control;
	public bool includeFirst = true;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		base.OnStateEnter(animator, stateInfo, layerIndex);
		if (control == null) {
			control = animator.GetComponentInParent<Control>();
		}
		AnimatorTransitionInfo tinfo = animator.GetAnimatorTransitionInfo(layerIndex);
		// When the transition into this state carries the parameter's name, the parameter is set
		// to 0 and no variant is picked.
		if (tinfo.IsUserName(parameter)) {
			control.animatorSetFloat(parameter, 0);
		} else {
			// The upper bound is exclusive, so with variants 4 and includeFirst false, variant is
			// 1, 2 or 3.
			variant = Random.Range(includeFirst ? 0 : 1, variants);
			// With variants 4, variant 2 gives 2/3, about 0.667.
			float value = 1f * variant / (variants - 1);
			// For YetiJumpVariant only the variant field changes, and the animator is not set.
			if (parameter != "YetiJumpVariant") {
				control.animatorSetFloat(parameter, value);
			}
		}
	}

}
