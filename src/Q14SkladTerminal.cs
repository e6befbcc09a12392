/*
 * A storage door terminal that does nothing when Active or Broken. In NonActive or Error it only
 * adds a door dialog line after the base handling.
 */
using UnityEngine;

public class Q14SkladTerminal : Terminal {

    //Function
	protected override void ActivateActive()
    {
    }

    public override void ActivateNonActive()
    {
        base.ActivateNonActive();
        TextBubbles(new string[]
           {
                "Dialog:Terminal:DoorOpened"
           });
    }

    public override void ActivateBroken()
    {
    }

    public override void ActivateError()
    {
        base.ActivateError();
        TextBubbles(new string[]
           {
                "Dialog:Terminal:DoorLockedOtherSide"
           });
    }
}
