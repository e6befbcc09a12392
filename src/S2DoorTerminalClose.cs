/*
 * Locks a set of doors and hands control to a paired opening terminal. Activation breaks and
 * performs each door, shows a locked message, makes the partner Active and parks itself in
 * NonActive. From then on it only repeats a dialog line.
 */
using UnityEngine;

public class S2DoorTerminalClose : Terminal
{
    [Space(10f)]
    [Header("THIS TERMINAL")]
    public Door[] m_Doors;

    public S2DoorTerminalOpen secondTerminal;

    string[] m_Opened = new string[]{
        "Dialog:Terminal:DoorOpened"
    };

    string[] m_Closed = new string[]{
        "Dialob:Terminal:DoorLocked"
    };

    protected override void ActivateActive()
    {
        base.ActivateActive();
        foreach (Door item in m_Doors)
        {
            item.State = TerminalState.Broken;
            item.Perform(true);
        }
        TextBubbles(new string[]{
            "Dialog:S2MassGrave:DoorsLocked"
        });
        // Only the partner's State is set, not Perform. The partner therefore waits until it is
        // performed, and the two terminals take turns.
        secondTerminal.State = TerminalState.Active;
        State = TerminalState.NonActive;
    }

    public override void ActivateNonActive()
    {
        base.ActivateNonActive();
        TextBubbles(m_Closed);
    }

    public override void ActivateBroken()
    {
        base.ActivateError();
        TextBubbles(m_Closed);
    }

    public override void ActivateError()
    {
        base.ActivateError();
        TextBubbles(m_Opened);
    }
}
