using UnityEngine;

/// <summary>
/// An extra action a usable object runs when it is used. Perform() forwards to Perform(null), so a
/// behaviour that only overrides Perform(ObjectModel) also reacts to callers without a sender.
/// </summary>
public abstract class UsableBehaviors : MonoBehaviour
{
    public virtual void Perform(ObjectModel sender)
    {
    }

    public virtual void Perform()
    {
        Perform(null);
    }
}
