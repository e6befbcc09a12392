/*
 * Entrance door terminal. When Active, using it puts each door in Error, performs it, announces
 * the unlock and drops to NonActive. In Error it shows a security lock message instead.
 */
using UnityEngine;

public class S2EntranceTerminal : Terminal
{
    [Space(10f)]
    [Header("THIS TERMINAL")]
    public Door[] m_Doors;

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
            item.State = TerminalState.Error;
            item.Perform(true);
        }
        TextBubbles(new string[]{
            "Dialog:S2MassGrave:EntranceUnlocked"
        });
        // Once in NonActive, further use only repeats the opened line.
        State = TerminalState.NonActive;
    }

    public override void ActivateNonActive()
    {
        // NonActive runs the base Error handling rather than base NonActive, then shows the opened
        // line.
        base.ActivateError();
        TextBubbles(m_Opened);
    }

    public override void ActivateBroken()
    {
        base.ActivateBroken();
    }

    public override void ActivateError()
    {
        base.ActivateError();
        TextBubbles(new string[]{
            "Dialog:Terminal:DoorLockedSecurity"
        });
    }
}
