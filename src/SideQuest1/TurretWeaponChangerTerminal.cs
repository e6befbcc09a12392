/*
 * Terminal that toggles the Turret within 15 units between machine gun and machine gun with
 * missile, showing the matching text. The toggle follows this terminal's m_Flag, not the turret's
 * Weapon: first use selects missiles, second the machine gun, and so on.
 */
using UnityEngine;

namespace SideQuest1
{
    public class TurretWeaponChangerTerminal : Terminal
    {
        bool m_Flag = false;
        public Turret m_Turret;

        [Header("Special texts")]
        public string[] m_Machingunmode;
        public string[] m_Rocketmode;
        protected override void ActivateActive()
        {
            base.ActivateActive();
            // Last turret found in range wins.
            Collider[] SearchColliders = Physics.OverlapSphere(gameObject.transform.position, 15);
            foreach (Collider current in SearchColliders)
            {
                if (current.gameObject.GetComponent<Turret>())
                {
                    m_Turret = current.gameObject.GetComponent<Turret>();
                }
            }
            Activate();
        }

        public override void ActivateError()
        {
            base.ActivateError();
            TextBubbles(m_Error);
        }
        private void Activate()
        {
            if (m_Flag)
            {
                m_Turret.Weapon = Turret.WeaponType.Machinegun;
                TextBubbles(m_Machingunmode);
            }
            else
            {
                m_Turret.Weapon = Turret.WeaponType.MachinegunWithMissile;
                TextBubbles(m_Rocketmode);
            }
            m_Flag = !m_Flag;
        }
    }
}
