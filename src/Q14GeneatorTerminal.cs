/*
 * Restarts a generator in two stages. Activation moves the terminal to NonActive and performs it.
 * That handler turns on the lights, hides the mind trigger, and sets the other terminal, the
 * storage terminal and both doors with their popups. It then starts the generator sound and
 * settles in Broken. Later use in Broken only shows a dialog line.
 */
using System.Collections;
using UnityEngine;

public class Q14GeneatorTerminal : Terminal
{
    //Variables
    public Terminal otherTerminal;
    public Q14SkladTerminal sklad;
    public TerminalDoor doorFront;
    public TerminalDoor doorBack;
    public Light[] lights;
    public Collider MindTrigger;

    //Functions
    protected override void ActivateActive()
    {
        // Performing in NonActive hands all the restart work to ActivateNonActive in the same
        // pass.
        State = TerminalState.NonActive;
        base.Perform(true);
    }

    public override void ActivateNonActive()
    {
        //Make lights on.
        foreach (Light light in lights)
        {
            light.gameObject.SetActive(true);
        }

        //Disable trigger
        MindTrigger.gameObject.SetActive(false);

        otherTerminal.State = TerminalState.Active;
        otherTerminal.m_ShowPopup = true;

        // The storage terminal is put in Error rather than Active, so its handler shows its
        // locked-from-other-side line.
        sklad.State = TerminalState.Error;
        sklad.m_ShowPopup = true;

        doorFront.State = TerminalState.Active;
        doorFront.m_ShowPopup = true;

        doorBack.State = TerminalState.Active;
        doorBack.m_ShowPopup = true;

        //Play audio.
        m_Sound.Play("GeneratorOn", 15f, true);
        StartCoroutine(GeneratorLoop());

        //Neutralize & Perform
        State = TerminalState.Broken;
        base.Perform(true);
    }

    public override void ActivateBroken()
    {
        TextBubbles("Dialog:S12HomeSweetHome:GeneratorRestarted");
    }

    //Coroutines
    IEnumerator GeneratorLoop()
    {
        //Loop
        yield return new WaitForSeconds(1f);
        m_Sound.Loop("GeneratorWork", 15f);
    }
}
