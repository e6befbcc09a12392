/*
 * Notebook terminal. When a permitted player uses it, it opens the m_WindowMessageID text window.
 * Its Active activation reports m_DependecyType and m_QuestID to the quest system.
 */
using UnityEngine;

namespace SideQuest9
{

    public class TerminalNotebook : Terminal
    {
        [Header("this terminal")]
        public string m_QuestID;
        public string m_WindowMessageID;
        public TaskDependency.DependencyType m_DependecyType = TaskDependency.DependencyType.NONE;
       
        protected override void ActivateActive()
        {
            base.ActivateActive();
            QuestSystem.GetInstance().NotifyEvent(m_DependecyType, m_QuestID, false, false);
        }                

        public override bool Use(Player sender)
        {
            if (CanBeUsedBy(sender))
            {
                this.TextWindow(this.m_WindowMessageID, null);   
            }                
            // The base use runs and its result is returned even when CanBeUsedBy fails.
            return base.Use(sender);
        }
    }
}
