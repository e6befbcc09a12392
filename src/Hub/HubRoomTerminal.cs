/*
 * Door panel for one hub room. A use in NonActive, Error or Broken just performs that state. In
 * Active, it reports a temporarily closed room as offline. Otherwise it opens the door if no key
 * is needed or a key can be spent, then settles in NonActive; failing that, it shows the Active
 * bubble.
 */
using UnityEngine;

namespace Hub
{
    public class HubRoomTerminal : Terminal
    {
        [Header("this")]
        public bool openWithoutKey;
        public Door door;
        public bool temporarilyClosed;
 
        public override bool Use(Player sender)
        {
            if (CanBeUsedBy(sender))
            {
                if (State == TerminalState.NonActive || State == TerminalState.Error || State == TerminalState.Broken)
                {
                    Perform(); return false;
                }
                if (temporarilyClosed == true)
                {
                    // Calls the base step because this class's own Active step is empty.
                    base.ActivateActive();
                    TextBubbles("Dialog:S12HomeSweetHome:TemporarilyOffline");
                    return false;
                }
                if (openWithoutKey || TryTakeKey())
                {
                    door.State = TerminalState.Error;
                    door.Perform();
                    State = TerminalState.NonActive;
                    Perform();
                }
                else
                {
                    base.ActivateActive();
                    TextBubbles(m_Active);
                }
            }
            return false;
        }
 
        private bool TryTakeKey()
        {
            // Checks six key items, numbered 1 to 6 through StringExtention.S, and removes only
            // the first one found, so each opening spends a single key.
            for (int i = 1; i <= 6; i++)
            {                
                if (QuestSystem.GetInstance().CheckQuestItem("HUBKey" + StringExtention.S(i)))
                {
                    QuestSystem.GetInstance().RemoveQuestItem("HUBKey" + StringExtention.S(i), true);
                    return true;
                }                                                          
            }
            return false;
        }
 
        /// <summary>
        /// Empty, so performing Active, as HubMainGeneratorTerminal does when powering up, changes
        /// nothing visible; the door logic lives in Use.
        /// </summary>
        protected override void ActivateActive() { }
 
        public override void ActivateNonActive()
        {
            base.ActivateNonActive();
            TextBubbles(m_NonActive);
        }
 
        public override void ActivateError()
        {
            base.ActivateError();
            TextBubbles(m_Error);
        }
 
        public override void ActivateBroken()
        {
        }
    }
}
