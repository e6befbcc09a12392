/*
 * Pooled trigger volume that gives a named effect to actors entering it and finishes the effect
 * when they leave. Actors are filtered by the target kind. The effecteds list records who
 * currently holds the effect. Popping from the pool starts a per-update loop that drops destroyed
 * actors and ends the effect for anyone outside the box's reach. Pushing back to the pool or
 * disabling ends the effect on every tracked actor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectBox : PoolObject
{
    public string effectId = "Warming";
    public AuraTarget target = AuraTarget.Player;
    public bool detachCamera;

    private BoxCollider area;
    private List<Actor> effecteds = new List<Actor>();

    void Awake()
    {
        area = GetComponent<BoxCollider>();
    }

    public override void OnPop()
    {
        base.OnPop();
        StartCoroutine(Updating());
    }

    public override void OnPush()
    {
        // Effects are ended before the base pooling step runs.
        Finish();

        base.OnPush();
    }

    // effect adding
    private void OnTriggerEnter(Collider other)
    {
        var actor = other.GetComponent<Actor>();

        // The list check stops a second enter event from adding the same actor's effect twice.
        if (actor == null || effecteds.Contains(actor))
            return;

        // Any target value other than Creature or Player lets every actor through.
        if (target == AuraTarget.Creature && !(actor is Creature))
            return;

        if (target == AuraTarget.Player && !(actor is Player))
            return;

        if (detachCamera)
        {
            CameraMovement.instance.targetNotPlayer = true;
            CameraMovement.instance.targetTransform = null;
        }

        actor.AddEffect(effectId);
        effecteds.Add(actor);
    }

    private void OnTriggerExit(Collider other)
    {
        var actor = other.GetComponent<Actor>();

        if (actor == null || !effecteds.Contains(actor))
            return;

        actor.FinishEffect(effectId);
        effecteds.Remove(actor);
    }

    private void OnDisable()
    {
        Finish();
    }

    // checking valid distance for aura and stopping
    IEnumerator Updating()
    {
        while (enabled)
        {
            for (int i = 0; i < effecteds.Count; i++)
            {
                if (effecteds[i] == null)
                {
                    // Stepping i back keeps the loop on the element that shifted into this slot
                    // after the removal.
                    effecteds.RemoveAt(i);
                    i--;
                }
                else
                {
                    var distance = Vector3.Distance(effecteds[i].position, transform.position);
                    // The reach is the box's half-diagonal: a 4x2x4 box has extents (2,1,2), so
                    // the radius is 3 around the center.
                    if (distance <= area.bounds.extents.magnitude)
                        continue;

                    effecteds[i].FinishEffect(effectId);
                    effecteds.RemoveAt(i);
                    i--;
                }
            }

            yield return Effect.waitUpdate;
        }
    }

    public void Finish()
    {
        foreach (var effected in effecteds)
        {
            effected.FinishEffect(effectId);
        }
        effecteds.Clear();
    }
}
