/*
 * Terminal that binds the Turret within 15 units on activation, triggers its Activating animation
 * and hands it the interacting player as sender. m_Flag blocks a restart while the turret runs,
 * and Turret.Deactivate clears it in Automatic mode.
 */
using UnityEngine;

namespace SideQuest1
{
    public class TurretControllerTerminal : Terminal
    {
        [Header("THIS TERMINAL")]
        [Space(10)]
        public Animator m_TurretAnimator;
        public Turret m_Turret;
        [HideInInspector]
        public bool m_Flag = false;
        protected override void ActivateActive()
        {
            base.ActivateActive();
            // If several turrets are in range, the last one returned is kept; its animator may sit
            // on the turret or a parent.
            Collider[] SearchColliders = Physics.OverlapSphere(gameObject.transform.position, 15);
            foreach (Collider current in SearchColliders)
            {
                if (current.gameObject.GetComponent<Turret>())
                {
                    m_Turret = current.gameObject.GetComponent<Turret>();
                    m_TurretAnimator = m_Turret.GetComponentInParent<Animator>();
                    m_Turret.m_Terminal = this;
                }
            }
            Activate();
        }

        public override void ActivateError()
        {
            base.ActivateError();
            TextBubbles(m_Error);
        }


        /// <summary>
        /// While m_Flag is set, a repeat activation only shows the active text.
        /// </summary>
        void Activate()
        {
            if (!m_Flag)
            {
                m_TurretAnimator.SetTrigger("Activating");
                m_Flag = true;
                m_Turret.m_Sender = m_Player;
                TextBubbles(m_Active);
            }
            else
            {
                TextBubbles(m_Active);
            }
        }
    }
}
