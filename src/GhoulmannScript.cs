/*
 * Runs a terminal character that shows one of two dialog sets and then breaks, either when an
 * attack trigger enters it after a five-second grace period or sixty seconds after speaking.
 * Breaking swaps the animator for a ragdoll, then sinks the body and destroys it.
 */
using UnityEngine;
using System.Collections;

public class GhoulmannScript : Terminal
{
    private bool canHit = false;

    public override void Start()
    {
        base.Start();
        // Attack triggers are ignored until Hit sets canHit after five seconds.
        Invoke("Hit", 5);
        StartCoroutine(LastWords());
    }

    void Hit()
    {
        canHit = true;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (canHit && collider != null)
        {
            if (collider.GetComponent<AttackTrigger>() != null)
            {
                State = TerminalState.Broken;
                Perform(true);
            }
        }
    }

    protected override void ActivateActive()
    {
    }

    public override void ActivateBroken()
    {
        GetComponent<Animator>().enabled = false;
        GetComponent<Ragdoll>().Active(true);
        StartCoroutine(Death());
    }

    IEnumerator LastWords()
    {
        m_LifeTime = 3;
        yield return new WaitForSeconds(5);

        // Four bubbles are shown if this quest is completed, three otherwise.
        if(Singleton<QuestSystem>.GetInstance().IsQuestCompleted("S11TheDoor")) {
            TextBubbles(new string[] {
                "Dialog:M3ComplexEntrance:Sentinel_Dialog1",
                "Dialog:M3ComplexEntrance:Sentinel_Dialog2",
                "Dialog:M3ComplexEntrance:Sentinel_Dialog3",
                "Dialog:M3ComplexEntrance:Sentinel_Dialog4"
            });

        } else {
            TextBubbles(new string[] {
                "Dialog:M3ComplexEntrance:Sentinel_Dialog5",
                "Dialog:M3ComplexEntrance:Sentinel_Dialog6",
                "Dialog:M3ComplexEntrance:Sentinel_Dialog7"
            });
        }

        // Unless an attack broke it earlier, the character breaks itself here.
        yield return new WaitForSeconds(60f);
        State = TerminalState.Broken;
        Perform(true);
    }

    IEnumerator Death()
    {
        BackgroundSound.instance.PlaySound("ghoulHit", 0f);
        StopCoroutine("LastWords");
        StopCoroutine("Bubbles");
        yield return new WaitForSeconds(3);

        gameObject.GetComponent<Ragdoll>().Active(false);

        float counter = 0;
        float y = gameObject.transform.position.y;

        // counter grows by deltaTime/5, so reaching 2 takes about ten seconds and leaves the body
        // two units below its starting height.
        while (counter < 2)
        {
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, y - counter, gameObject.transform.position.z);
            counter += Time.deltaTime / 5.0f;
            yield return null;
        }

        Destroy(this.gameObject, 0);
    }
}
