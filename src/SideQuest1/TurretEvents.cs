/*
 * Relays the turret animator to Turret: Activating plays the power-on sound and starts the current
 * mode, and Deactivating stops the turret's coroutines before calling Deactivate. The context-menu
 * methods set the same triggers from the editor.
 */
using UnityEngine;

namespace SideQuest1
{
    public class TurretEvents : MonoBehaviour
    {
        Sound m_Sound;
        public Turret m_Turret;
        Animator m_Animator;

        private void Start()
        {
            m_Sound = gameObject.AddComponent<Sound>();
            m_Animator = gameObject.GetComponent<Animator>();
        }
        public void Activating()
        {
            m_Sound.Play("TurretOn", 20, true);
            m_Turret.Activate();
        }
        public void Deactivating()
        {
            // Stops Running, Turning and the AI loops before Deactivate nulls m_Targets and
            // m_Sender, which those loops read.
            m_Turret.StopAllCoroutines();
            m_Turret.Deactivate();
            m_Sound.Play("TurretOff", 20, true);


        }

        #region Debug
        [ContextMenu("Activate")]
        public void Act()
        {
            m_Animator.SetTrigger("Activating");
        }
        [ContextMenu("Deactivate")]
        public void Deact()
        {
            m_Animator.SetTrigger("Deactivating");
        }

        #endregion
    }
}
