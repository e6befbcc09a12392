/*
 * Breaks a trap when a living local player walks into its trigger. The Break animation plays, the
 * capsule collider is disabled so it cannot fire again, and the terminal moves to NonActive. In
 * the NonActive handling it replays Break and hides the Bone object.
 */
using UnityEngine;

namespace Special
{
    public class TrapAnimationTrigger : Terminal
    {
        public Animator m_TrapAnimator;
        public GameObject Bone;

        /// <summary>
        /// The empty override keeps Terminal's own Start from running for this trigger.
        /// </summary>
        public override void Start()
        {

        }

        protected override void ActivateActive()
        {
            // Resetting before setting clears any pending Break, so only one is queued.
            m_TrapAnimator.ResetTrigger("Break");
            m_TrapAnimator.SetTrigger("Break");
            GetComponent<CapsuleCollider>().enabled = false;
            State = TerminalState.NonActive;
            m_Sound.Play("TrapWoodFall", 20, true);
            this.Perform(true);
        }

        public override void ActivateNonActive()
        {
            m_TrapAnimator.ResetTrigger("Break");
            m_TrapAnimator.SetTrigger("Break");
            Bone.SetActive(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (m_TrapAnimator == null) return;
            var _player = other.GetComponent<Player>();
            if (_player == null || _player.isDead || !_player.isLocal) return;
            State = TerminalState.Active;
            this.Perform(true);
        }
    }
}
