/*
 * Trigger zone that, while the local player is inside, applies the "SpecialWalk" effect, sets the
 * special-walk flag and closes the eyes in the animator, undoing these on exit.
 */
using UnityEngine;

class EndingTwo : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Player player = other.GetComponent<Player>();

        if (player && player == Player.local)
        {
            player.AddEffect("SpecialWalk");
            player.control.isSpecialWalk = true;
            player.control.animatorSetBool("CloseEye", true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        Player player = other.GetComponent<Player>();

        if (player && player == Player.local)
        {
            player.FinishEffect("SpecialWalk");
            // Every exit adds 2 to the speed value on top of ending the effect.
            player.speed.value += 2f;
            player.control.isSpecialWalk = false;
            player.control.animatorSetBool("CloseEye", false);
        }
    }
}
