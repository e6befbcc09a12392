/*
 * When used, passes the sender to MindSystem.Think as a Player; non-players arrive as null.
 */
using UnityEngine;

public class MindTriggerBehaviour : UsableBehaviors
{
	public string m_MindID;

	public override void Perform(ObjectModel p_Sender)
	{
		MindSystem.Think(m_MindID, p_Sender as Player);
	}
}
