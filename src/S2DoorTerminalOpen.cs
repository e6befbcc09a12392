/*
 * Counterpart of the closing terminal. Activation puts each door in Error and performs it, shows
 * an unlocked message, makes the paired closing terminal Active and parks itself in NonActive.
 */
using UnityEngine;

public class S2DoorTerminalOpen : Terminal
{
    [Space(10f)]
    [Header("THIS TERMINAL")]
    public Door[] m_Doors;

    public S2DoorTerminalClose secondTerminal;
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
            "Dialog:S2MassGrave:DoorsUnlocked"
        });

        // Giving Active back to the partner lets the pair alternate. Neither calls Perform on the
        // other, so nothing cycles until one of them is performed.
        secondTerminal.State = TerminalState.Active;
        State = TerminalState.NonActive;
    }

    public override void ActivateNonActive()
    {
        base.ActivateNonActive();
        TextBubbles(m_Opened);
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
