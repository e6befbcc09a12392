/*
 * One-shot trigger. When the local, living player walks in, it performs itself Active. That passes
 * its message and emotion arrays to any OnTriggerEnterEvent listeners and destroys the object.
 */
using UnityEngine;

namespace SideQuest4
{
    public class LauraSayTrigger : Terminal
    {
        //Class
        public delegate void OnTriggerEnterSay(string[] p_IDs, LauraTerminal.Emotion[] p_Emotion);

        //static Event
        public static event OnTriggerEnterSay OnTriggerEnterEvent;

        //Fields
        public string[] m_Messages;

        public LauraTerminal.Emotion[] m_Emotions;

        //Functions
        private void OnTriggerEnter(Collider p_Other)
        {
            Player l_Player = p_Other.GetComponent<Player>();

            if (l_Player == null || l_Player.isDead || !l_Player.isLocal)
            {
                return;
            }

            this.State = TerminalState.Active;
            this.Perform(true);
        }

        protected override void ActivateActive()
        {
            // Unlike the other Laura events, this one is checked for listeners, so it is skipped
            // when none are attached.
            if (OnTriggerEnterEvent != null)
            {
                OnTriggerEnterEvent(m_Messages, m_Emotions);
            }
            // Destroying the object stops later entries from sending the lines again.
            Destroy(gameObject);
        }
    }
}
