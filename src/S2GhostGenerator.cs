/*
 * The first time the local, living player enters the trigger, spawns one ghost model at
 * destination, turned to face the player.
 */
using UnityEngine;

public class S2GhostGenerator : MonoBehaviour
{

public Transform destination;
public GameObject ghostmodel;

private bool summoned;

void OnTriggerEnter(Collider p_Other)
{
    Player l_Player = p_Other.GetComponent<Player>();

    if (l_Player == null || l_Player.isDead || !l_Player.isLocal)
    {
        return;
    }

    if (!summoned) 
    { 
    // The rotation given here is replaced on the next line by one looking from the ghost toward
    // the player.
    GameObject model = Object.Instantiate(ghostmodel, destination.transform.position, new Quaternion(0,0,0,0));
    	model.transform.rotation  = Quaternion.LookRotation(l_Player.transform.position - model.transform.position, Vector3.up);
    	model.SetActive(true);
        summoned = true;
    }
}
}
