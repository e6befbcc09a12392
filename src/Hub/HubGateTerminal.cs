/*
 * Opens the gate once powered. The Active step fires the S12OpenGate quest event, shows a bubble,
 * sets the door to Error and performs it, then moves itself to NonActive, whose step adds the
 * gate-is-open bubble.
 */
using UnityEngine;

namespace Hub
{
    public class HubGateTerminal : Terminal
    {
        [Header("this")]
        public Door gate;
 
        protected override void ActivateActive()
        {
            QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S12OpenGate");
            TextBubbles("Dialog:S12HomeSweetHome:TheGateOpening");
            gate.State = TerminalState.Error;
            gate.Perform();
            State = TerminalState.NonActive;
            Perform();
        }
 
        public override void ActivateNonActive()
        {
            base.ActivateNonActive();
            TextBubbles("Dialog:S12HomeSweetHome:TheGateIsOpen");
        }
    }
}
