/*
 * When a living local player enters the trigger while the linked terminal is in Default state,
 * sets the terminal to Broken, performs it, and disables this component.
 */
using UnityEngine;

namespace QuestSys
{
    public class QuestGiverTerminalBrokenActivatorTrigger : MonoBehaviour
    {
        [SerializeField] private QuestGiverTerminal Terminal;

        public void OnTriggerEnter(Collider other)
        {
            if(this.Terminal == null || this.Terminal.State != TerminalState.Default)
            {
                return;
            }

            // Looks for Player on the collider or on its parents.
            Player player = other.GetComponentInParent<Player>();
            if(player == null || player.isDead || !player.isLocal)
            {
                return;
            }

            this.Terminal.State = TerminalState.Broken;
            this.Terminal.Perform();
            enabled = false;
        }
    }
}
