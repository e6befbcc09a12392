/*
 * Door-control terminal. After a successful base use that leaves it Active, it sets every linked
 * door to Error and performs it, then turns itself NonActive and performs. Its NonActive, Broken
 * and Error activations add bubbles from m_Opened, m_Closed and m_Error.
 */
using UnityEngine;

public class TerminalDoor : Terminal
{
    [Header("THIS TERMINAL")]
    [Space(10.0f)]
    public Door[] m_Doors;
    public string[] m_Opened = new string[] { "Dialog:Terminal:DoorOpened" };
    public string[] m_Closed = new string[] { "Dialob:Terminal:DoorLocked" };

    public override bool Use(Player sender)
    {
        if (!base.Use(sender))
        {
            return false;
        }
        // A successful base use in any other state ends here and returns true.
        if (this.State != TerminalState.Active)
        {
            return true;
        }
        foreach (Door door in this.m_Doors)
        {
            door.State = TerminalState.Error;
            door.Perform(true);
        }
        this.State = TerminalState.NonActive;
        return this.Perform(true);
    }

    public override void ActivateNonActive()
    {
        base.ActivateNonActive();        
        this.TextBubbles(this.m_Opened);
    }

    public override void ActivateBroken()
    {
        base.ActivateBroken();        
        this.TextBubbles(this.m_Closed);
    }

    public override void ActivateError()
    {
        base.ActivateError();
        this.TextBubbles(this.m_Error);
    }    
}
