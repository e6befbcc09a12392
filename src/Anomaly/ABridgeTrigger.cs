/*
 * Sets this terminal to Active and performs it when a collider tagged Default enters. Its own
 * ActivateActive handler adds nothing.
 */
using UnityEngine;

namespace Anomaly {
    public class ABridgeTrigger : Terminal
    {
        [Header("this")]
        public Animator bridgeAnim;

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Default")
            {              
                this.State = TerminalState.Active;
                Perform(true);
            }
        }

        protected override void ActivateActive()
        {
        }
    }
}
