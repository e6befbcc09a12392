/*
 * Opens a set of doors. On activation, and again when Broken, each door is put in Error and
 * performed. NonActive and Error only add a dialog line to the base handling.
 */
using UnityEngine;

public class S2AdministratorTerminal : Terminal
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
        // Every door is switched at once. An empty array leaves only the base activation.
        foreach (Door item in m_Doors)
        {
            item.State = TerminalState.Error;
            item.Perform(true);
        }
    }

    public override void ActivateNonActive()
    {
        base.ActivateNonActive();
        TextBubbles(m_Opened);
    }

    public override void ActivateBroken()
    {
        foreach (Door item in m_Doors)
        {
            item.State = TerminalState.Error;
            item.Perform(true);
        }
    }

    public override void ActivateError()
    {
        base.ActivateError();
        // m_Error is used here rather than the m_Opened or m_Closed arrays declared above.
        TextBubbles(m_Error);
    }
}
