/*
 * Animator state whose exit does nothing, so no base-class exit handling runs.
 */
using UnityEngine;

public class DeathState : RandomState
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
