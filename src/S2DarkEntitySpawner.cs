/*
 * A trigger that acts the first time the local, living player enters. It breaks the optional troll
 * door, gives the generator two Smokeguy spawn records, and then disables itself through
 * ActivateActive.
 */
using UnityEngine;

public class S2DarkEntitySpawner : Terminal
{
public Door TrollDoor;
public S2GeneratorScript generator;

public Transform Destination;

private bool summoned;

void OnTriggerEnter(Collider p_Other)
{
    Player l_Player = p_Other.GetComponent<Player>();

    if (l_Player == null || l_Player.isDead || !l_Player.isLocal)
    {
        return;
    }

    else 
    {
		if (!summoned)
		{
		if (TrollDoor != null)
			{
			TrollDoor.State = TerminalState.Broken;
			TrollDoor.Perform(true);
			}
		
		State = TerminalState.Active;
		// One record is placed at this trigger and one at Destination. The generator kills both
		// models when it starts.
		generator.entity = new ObjectData("Smokeguy", transform.position, Vector3.zero);
		generator.entity2 = new ObjectData("Smokeguy", Destination.position, Vector3.zero);
		Perform(true);
		}
	}
}

protected override void ActivateActive()
{
	// Setting summoned blocks a second spawn even if the object is enabled again.
	summoned = true;
	gameObject.SetActive(false); //to remove buggy start of doom
}

}
