using UnityEngine;
using System.Collections;

public class StrobeLight : MonoBehaviour
{
    private Light m_Light;
    [Range(0.001f, 8.0f)]
    public float m_IntensityDelta = 2.0f;
    [Range(0.001f, 1.0f)]
    public float m_WaitSeconds = 0.01f;

    void Start()
    {
        m_Light = GetComponent<Light>();
        m_Light.intensity = 0;
        StartCoroutine("Explosion");
    }

    IEnumerator Explosion()
    {
        // With delta 2 the light steps through 0, 2, 4, 6 and 8, pausing after each, then goes
        // dark.
        for (float l_Intensity = 0.0f; l_Intensity <= 8.0f; l_Intensity += m_IntensityDelta)
        {
            m_Light.intensity = l_Intensity;
            yield return new WaitForSeconds(m_WaitSeconds);
        }

        m_Light.intensity = 0;
    }
}
