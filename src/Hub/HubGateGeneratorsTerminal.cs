/*
 * Takes two generator inserts for the gate. The Error step fills slot one, darkens its light and
 * only sets NonActive, so the next Perform runs the NonActive step. That step fills slot two, sets
 * the gate terminal to Active and performs Active here, which does nothing.
 */
using UnityEngine;

namespace Hub
{
    public class HubGateGeneratorsTerminal : Terminal
    {
        [Header("this")]
        public HubGateTerminal gateTerminal;
        public GameObject slot1;
        public GameObject slot2;
        public Light light1;
        public Light light2;
 
        public override void ActivateError()
        {
            slot1.SetActive(true);
            light1.enabled = false;
            State = TerminalState.NonActive;
        }
 
        public override void ActivateNonActive()
        {
            slot2.SetActive(true);
            light2.enabled = false;
            gateTerminal.State = TerminalState.Active;
            State = TerminalState.Active;
            Perform();
        }
 
        protected override void ActivateActive() { }
    }
}
