/*
 * A readable note terminal: using it plays a paper sound and opens the message window for
 * `m_MessageID`, after a reach check between the local player and the note.
 */
using UnityEngine;
namespace SideQuest3
{
    public class Notes : Terminal
    {
        [Header("This terminal")]
        public string m_MessageID;

        protected override void ActivateActive()
        {
            m_Sound.Play("Paper", 10, true);
            TextWindow(m_MessageID);
        }
        /// <summary>
        /// Calls `ActivateActive` directly instead of `Perform`, so no state switch, world sync or
        /// use block happens.
        /// </summary>
        public override bool Use(Player sender)
        {
			if (CanBeUsedBy(sender)) {
				if (Vector3.Distance(Player.local.transform.position, gameObject.transform.position) <= usableDistance) {
					ActivateActive();
					return true;
				}
			}
            return false;
        }
    }
}
