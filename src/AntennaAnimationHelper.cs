/*
 * On Start, adds a Sound component to a separate sound object. When performed, it fires the
 * animator's Activate trigger and loops a generator sound on that object.
 */
using UnityEngine;

public class AntennaAnimationHelper : UsableBehaviors
{
    public GameObject m_AntennaSoundObject;
    private Sound m_Sound;

    private void Start()
    {
        m_Sound = m_AntennaSoundObject.AddComponent<Sound>();
    }

    public override void Perform()
    {
        var animator = GetComponent<Animator>();
        animator.SetTrigger("Activate");
        m_Sound.Loop(m_AntennaSoundObject, "GeneratorSmallWork", 10);
    }
}
