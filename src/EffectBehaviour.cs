/*
 * Base class for effects that run on an actor only if the actor passes an id filter. The
 * constructor reads a comma-separated "include" or "exclude" list, and "include" wins when both
 * keys are present. Perform checks that filter, stores the actor and duration, raises both flags
 * and starts the subclass's Performing coroutine on the actor. Done lowers the flags, which
 * subclass loops poll to stop.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public abstract class EffectBehaviour
{
    public enum InclusionType { Include, Exclude }

    public bool enable;
    public bool active;
    public float duration;
    public HashSet<string> affected;
    public InclusionType inclusionType;

    protected Actor actor;

    public EffectBehaviour(Dictionary<string, string> param)
    {
        if (param.ContainsKey("include"))
        {
            this.affected = GetIdSet(param, "include");
            this.inclusionType = InclusionType.Include;
        }
        else if (param.ContainsKey("exclude"))
        {
            this.affected = GetIdSet(param, "exclude");
            this.inclusionType = InclusionType.Exclude;
        }
    }

    private static HashSet<string> GetIdSet(Dictionary<string, string> param, string key)
    {
        // Entries are trimmed, so "Wolf, Bear" yields {"Wolf", "Bear"}.
        return new HashSet<string>(param[key].Split(',').Select(x => x.Trim()));
    }

    public void Perform(Actor actor, float duration)
    {
        var transform = actor.transform;
        if (!transform.gameObject.activeInHierarchy)
            return;

        // With neither key given, affected stays null and every actor passes the filter.
        if (this.affected == null || (this.inclusionType == InclusionType.Include && this.affected.Contains(actor.id)) || (this.inclusionType == InclusionType.Exclude && !this.affected.Contains(actor.id)))
        {
            this.actor = actor;
            this.duration = duration;
            enable = active = true;

            actor.StartCoroutine(Performing());
        }
    }

    protected abstract IEnumerator Performing();
    public virtual void Done()
    {
        enable = active = false;
    }
}
