/*
 * A pooled sphere trigger that adds an effect to actors that enter it, filtered by target kind. It
 * finishes the effect when they leave and then adds a "Leave" variant if one is defined. While the
 * aura is out of the pool, a half-second loop drops destroyed actors and actors beyond the
 * collider's bounds, finishing their effect. Pushing the aura back or disabling it finishes the
 * effect on every tracked actor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectAura : PoolObject
{
	public const string LEAVE_EFFECT_SUFFIX = "Leave";

    public string effectId = "Warming";
    public AuraTarget target;


    private SphereCollider area;
    private List<Actor> effecteds = new List<Actor>();

	private string LeaveEffectId
	{
		get { return effectId + LEAVE_EFFECT_SUFFIX; }
	}

    public float range
	{
		get
		{
			return area.radius;
		}
		set
		{
			area.radius = value;
		}
	}

	void Awake()
	{
		area = GetComponent<SphereCollider>();
	}

	public override void OnPop()
	{
		base.OnPop();
		StartCoroutine(Updating());
	}

	public override void OnPush()
	{
		Finish();
		base.OnPush();
	}

	public void OnTriggerEnter(Collider other)
	{
		Actor actor = other.GetComponent<Actor>();
		if (actor == null || effecteds.Contains(actor) ||
			(target == AuraTarget.Creature && !(actor is Creature)) || (target == AuraTarget.Player && !(actor is Player)))
			return;
		// Any running leave variant, for example "WarmingLeave", is ended before the main effect
		// is added again.
		actor.FinishEffect(this.LeaveEffectId);
		actor.AddEffect(effectId);
        effecteds.Add(actor);
	}

	private void OnTriggerExit(Collider other)
	{
		Actor actor = other.GetComponent<Actor>();
		if (actor == null || !effecteds.Contains(actor))
			return;
		actor.FinishEffect(effectId);
        effecteds.Remove(actor);

		if (Effect.Has(LeaveEffectId))
			actor.AddEffect(LeaveEffectId);
	}

	void OnDisable()
	{
		Finish();
	}

    IEnumerator Updating()
    {
        while (enabled)
        {
            // The index advances only when nothing is removed, so a removal does not skip the next
            // entry.
            for (int i = 0; i < effecteds.Count;)
            {
                if (effecteds[i] == null)
                    effecteds.RemoveAt(i);
                else if (Vector3.Distance(effecteds[i].position, transform.position) > area.bounds.extents.magnitude)
                {
					effecteds[i].FinishEffect(effectId);
                    effecteds.RemoveAt(i); 
                }
                else
                    i++;
            }
            yield return Effect.waitUpdate;
        }
    }

    /// <summary>
    /// Leave effects are not added here, and the list is emptied so a later call does nothing.
    /// </summary>
    public void Finish()
    {
        foreach(var actor in effecteds)
            actor.FinishEffect(effectId);
        effecteds.Clear();
    }
}
