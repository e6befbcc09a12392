/*
 * Core terminal that shuts Laura down. The first activation shows three messages and waits three
 * message lifetimes. It then reports the quest event, raises the static DeactivateLaura event and
 * performs itself in Error.
 */
using UnityEngine;
using System.Collections;
namespace SideQuest4
{
    public class LauraCoreTerminal : Terminal
    {
        //Class
        public delegate void LauraCoreEventHandler();

        //static Event
        public static event LauraCoreEventHandler DeactivateLaura;

        public override void Start()
        {
            base.Start();
            // m_BlockTime equals the coroutine's wait of three lifetimes: a lifetime of 4 gives
            // 12.
            this.m_BlockTime = m_LifeTime * 3f;
        }

        protected override void ActivateActive()
        {
            base.ActivateActive();
            // m_Flag is set on the first pass, so later activations do not start a second
            // shutdown.
            if (!m_Flag)
            {
                this.m_Flag = !m_Flag;
                this.StartCoroutine(this.DeactivatingLaura());
                this.State = TerminalState.Error;
            }
        }

        private IEnumerator DeactivatingLaura()
        {
            this.TextBubbles(new string[]{
                "Dialog:S4Laura:LauraGeneralTerminalMessage1",
                "Dialog:S4Laura:LauraGeneralTerminalMessage2",
                "Dialog:S4Laura:LauraGeneralTerminalMessage3"
            });
            yield return YieldContainer.Get(this.m_LifeTime * 3f);
            QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S4LauraDeactivated", false, false);
            // Invoked without a null check, so at least one subscriber, such as LauraLight or
            // LauraBunkerSound, must be listening.
            DeactivateLaura();
            this.State = TerminalState.Error;
            this.Perform(true);
        }

        //Fields
        private bool m_Flag = false;
    }
}
