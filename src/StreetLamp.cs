/*
 * At Start, sets a street lamp's light, shaft and particles fully on or fully off. LightOn
 * flickers the lamp up to its configured intensity, then starts the particles.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class StreetLamp : MonoBehaviour
{
    public bool alwaysLighting;
    public Light light;
    public MeshRenderer shaft;
    public ParticleSystem parts;

    private void Start()
    {
        if (alwaysLighting)
        {
            light.enabled = true;
            shaft.enabled = true;
            var main = parts.main;
            main.loop = true;
            main.playOnAwake = true;
            parts.Play();
        }
        else
        {
            light.enabled = false;
            shaft.enabled = false;
            var main = parts.main;
            main.loop = true;
            main.playOnAwake = false;
            parts.Stop();
        }
    }

    public void LightOn()
    {
        StartCoroutine(Light());
    }

    private IEnumerator Light()
    {
        light.enabled = true;
        var _intensity = light.intensity;
        // Steps up from 0 by 0.15 toward the intensity read when the coroutine starts. With 1.5
        // that is about 11 steps of about 0.1 s each, and float rounding can leave the final value
        // just short of 1.5.
        for (var i = 0f; i <= _intensity; i += 0.15f)
        {
            light.intensity = i;
            shaft.enabled = true;
            yield return YieldContainer.Get(0.05f);
            // Range(1, 100) yields 1 to 99, so 50 of the 99 values blank the lamp between the two
            // waits of a step.
            if (Random.Range(1, 100) >= 50)
            {
                light.intensity = 0;
                shaft.enabled = false;
            }
            yield return YieldContainer.Get(0.05f);
            shaft.enabled = true;
            light.intensity = i;
        }

        var main = parts.main;
        main.loop = true;
        main.playOnAwake = true;
        parts.Play();
    }
}
