/*
 * Animator state behaviour that enables FootSteps when its state is entered. On exit it disables
 * FootSteps unless disableOnExit is false.
 */
using UnityEngine;

public class MoveState : StateMachineBehaviour {

	FootSteps footsteps;
	public bool disableOnExit = true;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (footsteps == null) {
			// Looked up once, on the Animator's own GameObject rather than its parents.
			footsteps = animator.GetComponent<FootSteps>();
		}
		footsteps.enabled = true;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (disableOnExit) {
			footsteps.enabled = false;
		}
	}

}
