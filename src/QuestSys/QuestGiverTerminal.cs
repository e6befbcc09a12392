/*
 * A quest-giver terminal whose state follows its quest. Each Perform sets Error while the quest is
 * active, NonActive once it is complete and Active otherwise, leaving Broken alone, before running
 * the base Perform. Each Activate override then shows the bubble messages for that state. Using
 * the terminal while it is Active sends a MouseAction "S14AskForNewQuest" event to QuestSystem.
 */
using UnityEngine;

namespace QuestSys
{
    public class QuestGiverTerminal : Terminal, IRelatedToQuest
    {
        [SerializeField] string m_QuestId;

        /// <summary>
        /// Looked up in QuestSystem on every read. A missing id logs an error and returns null,
        /// which also makes CanBeUsedBy return false.
        /// </summary>
        private Quest Quest
        {
            get
            {
                Quest quest = Singleton<QuestSystem>.GetInstance().GetQuestById(m_QuestId);

                if (quest == null)
                {
                    Debug.LogError("Quest not found: QuestId = " + m_QuestId + ". Check QuestList.xml and this prefab.");
                }

                return quest;
            }
        }

        public override bool Use(Player sender)
        {
            if(!base.Use(sender))
            {
                return false;
            }

            if(State == TerminalState.Active)
            {
                Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.MouseAction, "S14AskForNewQuest");
            }

            return true;
        }

        public override bool CanBeUsedBy(Player sender)
        {
            return base.CanBeUsedBy(sender) && Quest != null;
        }

        public override bool Perform(bool sync = true)
        {
            SetStateBasingOnQuestState();

            return base.Perform(sync);
        }

        private void SetStateBasingOnQuestState()
        {
            if(Quest == null)
            {
                return;
            }

            // A Broken state is left as it is, so Perform keeps it.
            if(State == TerminalState.Broken)
            {
                return;
            }

            if(Quest.state == global::Quest.State.Active)
            {
                State = TerminalState.Error;
            }
            else if(Quest.state == global::Quest.State.Complete)
            {
                State = TerminalState.NonActive;
            }
            else
            {
                State = TerminalState.Active;
            }
        }

        public override void ActivateNonActive()
        {
            base.ActivateNonActive();

            ShowBubble(m_NonActive);
        }

        protected override void ActivateActive()
        {
            base.ActivateActive();

            ShowBubble(m_Active);
        }

        public override void ActivateBroken()
        {
            base.ActivateBroken();

            ShowBubble(m_Broken);
            // Right after the broken bubble the state is set to Active.
            State = TerminalState.Active;
        }

        public override void ActivateError()
        {
            base.ActivateError();

            ShowBubble(m_Error);
        }

        private void ShowBubble(string[] messages)
        {
            // Skipped when the array is null, empty, or its first entry is empty.
            if (messages == null || messages.Length == 0 || string.IsNullOrEmpty(messages[0]))
            {
                return;
            }

            TextBubbles(messages);
        }

        string IRelatedToQuest.GetQuestId()
        {
            return m_QuestId;
        }
    }
}
