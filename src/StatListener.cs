using System;
using UnityEngine;

/// <summary>
/// Follows one stat of an actor and its maximum (the stat named type + "Max", when there is one).
/// Changed runs once at Start and again on every change of either.
/// </summary>
public abstract class StatListener : MonoBehaviour
{
    public StatType type;
    public Actor actor;

    protected Stat stat;
    protected Stat statMax;

    protected virtual void Start()
    {
        stat = actor.Get(type);
        StatType maxType;
        if (Enum.TryParse(type + "Max", out maxType))
        {
            statMax = actor.Get(maxType);
        }

        stat.onChange += Changed;
        if (statMax != null)
        {
            statMax.onChange += MaxChanged;
        }
        Changed(stat);
    }

    protected abstract void Changed(Stat stat);

    private void MaxChanged(Stat max)
    {
        Changed(stat);
    }

    private void OnDestroy()
    {
        if (stat != null)
        {
            stat.onChange -= Changed;
        }
        if (statMax != null)
        {
            statMax.onChange -= MaxChanged;
        }
    }

    /// <summary>
    /// Rounded value, with the maximum when there is one, e.g. "75/100".
    /// </summary>
    public string GetString()
    {
        string text = Mathf.RoundToInt(stat.value).ToString();
        if (statMax != null)
        {
            text += "/" + Mathf.RoundToInt(statMax.value);
        }
        return text;
    }
}
