/*
 * Each time it is performed, a short coroutine randomly switches this object's light on or off.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class BlinkLight : UsableBehaviors
{
    private Light m_Light;

    [SerializeField, Range(0, float.PositiveInfinity)]
    private float m_Time = 0.2f;

    private void Start()
    {
        m_Light = GetComponent<Light>();
    }

    public override void Perform(ObjectModel p_Sender)
    {
        StartCoroutine(Blink());
    }

    private IEnumerator Blink()
    {
        // Range with int arguments excludes the maximum, so values run from 1 to 99, and 50 of
        // those 99 values turn the light off.
        var _random = Random.Range(1, 100);
        if (_random <= 50)
            m_Light.enabled = false;
        else
            m_Light.enabled = true;
        yield return YieldContainer.Get(m_Time);
    }
}
