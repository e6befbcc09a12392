/*
 * Animator state behaviour that calls EndOfAttackState on the Control found in the animator's
 * parents whenever the state it is attached to exits.
 */
using UnityEngine;

public class AttackStateAnimation : StateMachineBehaviour
{
    private delegate void AttackEndDelegate();

    AttackEndDelegate endDelegate;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The delegate is bound on the first entry and reused on later entries, so the parent
        // lookup runs only once per behaviour instance.
        if (endDelegate == null)
            endDelegate = new AttackEndDelegate(animator.GetComponentInParent<Control>().EndOfAttackState);
    }

    public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (endDelegate != null)
            endDelegate();
    }
}
