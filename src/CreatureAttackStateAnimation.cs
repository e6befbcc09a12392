/*
 * Animator state behaviour whose enter, update and exit callbacks do nothing. Its creatureControl
 * field is never assigned.
 */
using UnityEngine;

public class CreatureAttackStateAnimation : StateMachineBehaviour 
{
	CreatureControl creatureControl;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
