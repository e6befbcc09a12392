/*
 * Key-locked door terminal. A Quest lock needs the quest item in the quest system, and a Simple
 * lock needs the inventory item m_ItemKeyID used on it. Both Use overloads set m_WithItem and call
 * Perform. ActivateActive reads and clears that flag, unlocks each door by setting it to Error and
 * performing it, turns NonActive and shows m_Opened. m_UseSound gates only the base activation
 * calls; the text bubbles always show.
 */
using UnityEngine;

public class TerminalDoorKey : Terminal
{
    public enum ItemType
    {
        Quest,
        Simple
    }

    [Header("THIS TERMINAL")]
    public Door[] m_Doors;
    public string m_ItemKeyID;
    public ItemType itemType;
    private bool m_Flag;
    public string[] m_Opened;
    public string[] m_Closed;
    public string[] m_NeedKey;
    public bool m_OnlyOpen = true;

    public bool m_UseSound = true;
   
    protected override void ActivateActive()
    {
        if (this.m_UseSound)
            base.ActivateActive();
        // A Quest lock needs the quest item; a Simple lock needs its key used on it, which sets
        // m_WithItem.
        if (itemType == ItemType.Quest ? !QuestSystem.GetInstance().CheckQuestItem(this.m_ItemKeyID) : !this.m_WithItem)
        {
            this.TextBubbles(this.m_NeedKey);
            return;
        }
        // For a Quest lock, an activation that did not start from Use(sender) stops here even if
        // the item is held.
        if (!this.m_WithItem)
        {
            return;
        }
        // The flag is cleared before anything else, so a later activation needs a new use.
        this.m_WithItem = false;
        this.State = TerminalState.NonActive;
        if (itemType == ItemType.Quest)
            QuestSystem.GetInstance().RemoveQuestItem(m_ItemKeyID, true);
        Door[] doors = this.m_Doors;
        for (int i = 0; i < doors.Length; i++)
        {
            Door door = doors[i];
            door.State = TerminalState.Error;
            door.Perform(true);
        }
        this.TextBubbles(this.m_Opened);
    }

    public override void ActivateNonActive()
    {
        if (this.m_UseSound)
            base.ActivateNonActive();
        this.TextBubbles(this.m_Opened);
    }

    public override void ActivateError()
    {
        if (this.m_UseSound)
            base.ActivateError();
        this.TextBubbles(this.m_Closed);
    }

    /// <summary>
    /// Marks the use as player-driven so ActivateActive may open the doors; a Simple lock opens only
    /// with its key.
    /// </summary>
    public override bool Use(Player sender)
    {
        if (CanBeUsedBy(sender))
        {
            m_WithItem = itemType == ItemType.Quest;
            m_Player = sender;
            return Perform(true);
        }
        return false;
    }

    public override bool Use(Player sender, string itemID)
    {
        if (CanBeUsedBy(sender))
        {
            if (this.itemType == ItemType.Simple && itemID == m_ItemKeyID)
            {
                m_WithItem = true;
                // The key is used up.
                sender.inventory.Remove(itemID, 1);
                Perform(true);
            }

            // A wrong item, or any item on a Quest lock, does nothing and still returns true.
            return true;
        }

        return false;
    }
}
