// Stand-in for EffectSettings (VFX pack): the effect's settings component, which passes collisions on to its listeners.
using System;
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
    public event EventHandler<CollisionInfo> CollisionEnter;

    public void OnCollisionHandler(CollisionInfo e)
    {
        var handler = CollisionEnter;
        if (handler != null)
        {
            handler(this, e);
        }
    }
}
