/*
 * Security computer. Activation opens its doors and performs itself in NonActive. That handler
 * enables the entrance terminal and the door message terminal. Error shows an emergency notice
 * instead.
 */
using UnityEngine;

public class S2SecurityComputer : Terminal
{
    [Space(10f)]
    [Header("THIS TERMINAL")]
    public Door[] m_Doors;

    public S2EntranceTerminal entranceTerminal;

	public TerminalMessage DoorTerminal;

    string[] m_Opened = new string[]{
        "Dialog:Terminal:DoorOpened"
    };

    string[] m_Closed = new string[]{
        "Dialob:Terminal:DoorLocked"
    };

   	protected override void ActivateActive()
	{
        foreach (Door item in m_Doors)
        {
            item.State = TerminalState.Error;
            item.Perform(true);
        }
        TextBubbles(new string[]{
            "Dialog:S2MassGrave:EntranceUnlocked"
        });
        // Performing in NonActive runs ActivateNonActive at once, which unlocks the other two
        // terminals.
        State = TerminalState.NonActive;
		Perform(true);
	}


    public override void ActivateNonActive()
    {
        // The base Active handling runs here in the NonActive step, because this class's
        // ActivateActive never calls it.
        base.ActivateActive();
        entranceTerminal.State = TerminalState.Active;
		DoorTerminal.State = TerminalState.Active;
        TextBubbles(m_Opened);
    }

    public override void ActivateBroken()
    {
        base.ActivateBroken();
        TextBubbles(m_Opened);
    }

    public override void ActivateError()
    {
        base.ActivateError();
        TextBubbles(new string[]{
            "Dialog:S2MassGrave:AttentionEmergency"
        });
    }

}
