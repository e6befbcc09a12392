/*
 * Fires once when a living local player enters. OnTriggerEnter sets the Error state, ActivateError
 * raises TriggerEvent (which LauraTerminal answers with its emergency monolog) and moves to
 * NonActive, and ActivateNonActive destroys the trigger's game object.
 */
using UnityEngine;

namespace SideQuest4
{
    public class LauraTrigger : Terminal
    {
        public delegate void EntryTriggerEventHandler();
        public static event EntryTriggerEventHandler TriggerEvent;

        void OnTriggerEnter(Collider p_Other)
        {
            Player l_Player = p_Other.GetComponent<Player>();
            if (l_Player == null || l_Player.isDead || !l_Player.isLocal)
            {
                return;
            }
            State = TerminalState.Error;
            Perform(true);
        }

        public override void ActivateError()
        {
            TriggerEvent();
            State = TerminalState.NonActive;
            Perform(true);
        }

        public override void ActivateNonActive()
        {
            Destroy(gameObject);
        }
    }
}
