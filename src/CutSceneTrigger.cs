/*
 * Starts the cut scene when the living local player enters. ActivateActive passes the local
 * player's id to CutScene and plays the fog, then sets the terminal to NonActive, whose handler
 * disables this collider.
 */
using UnityEngine;

public class CutSceneTrigger : Terminal
{
    [Header("this")]
    public CutScene cutScene;

    public ParticleSystem fog;


    void OnTriggerEnter(Collider other)
    {

        Player player = other.GetComponent<Player>();
        // Dead and remote players are ignored, so each client starts the cut scene only for its
        // own player.
        if (player == null || player.isDead || !player.isLocal)
        {
            return;
        }

        State = TerminalState.Active;
        Perform(true);
    }

    protected override void ActivateActive()
    {
        cutScene.StartCutScene(Player.local.id);
        fog.Play();

        State = TerminalState.NonActive;
        Perform(true);
    }

    public override void ActivateNonActive()
    {
        GetComponent<Collider>().enabled = false;
    }
}
