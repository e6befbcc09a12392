/*
 * Collects data from one server. ActivateNonActive switches the terminal to Active and runs
 * Perform, and the first Active use sends the event for the highest-numbered server whose find
 * task is still open.
 */
using UnityEngine;

namespace SideQuest11
{
    public class ServerTerminal : Terminal
    {
  
        public override void ActivateNonActive()
        {
            base.ActivateNonActive();
            State = TerminalState.Active;
            Perform();
        }

        protected override void ActivateActive()
        {
            // m_WithItem marks this server as collected, so a second use only shows the
            // already-collected bubble.
            if (!m_WithItem)
            {
                m_WithItem = true;
                // Finds the highest i whose S11Find task isn't done; for example, with tasks 6 and
                // 5 done it sends S11ActivateServer-4. When the first gap is task 6, the Reached
                // event and the first-server thought fire as well.
                for (int i = 6; i >= 1; i--)
                {
                    if (!Singleton<QuestSystem>.GetInstance().IsTaskCompleted("S11TheDoor", "S11Find"+i.ToString()))
                    {
                        if (i == 6)
                        {
                            Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.Reached, "SideQuest-11Before");
                            MindSystem.Think("S11FirstServer", m_Player, true);                           
                        }
                        Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S11ActivateServer-" + i.ToString());
                        TextBubbles("Dialog:S11TheDoor:DataCollected");
                        break;
                    }
                }
            }
            else
            {
                TextBubbles("Dialog:S11TheDoor:DataAlreadyCollected");     
            }


   
            UpdateToggler();
        }
    }
}
