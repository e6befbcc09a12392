using UnityEngine;

namespace SideQuest4
{
    public class TurretTrigger : Terminal
    {
        public delegate void OnTriggerEnterHandler();
        public static event OnTriggerEnterHandler OnTriggetEnterEvent;

        private void OnTriggerEnter(Collider p_Other)
        {
            Player l_Player = p_Other.GetComponent<Player>();

            // Only a living local player counts.
            if (l_Player == null || l_Player.isDead || !l_Player.isLocal)
            {
                return;
            }

            this.State = TerminalState.Active;
            this.Perform(true);
        }

        /// <summary>
        /// Tells Laura once, on every client, then removes the trigger.
        /// </summary>
        protected override void ActivateActive()
        {
            if (OnTriggetEnterEvent != null)
            {
                OnTriggetEnterEvent();
            }
            Destroy(gameObject);
        }
    }
}
