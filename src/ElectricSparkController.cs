/*
 * Makes an electric spark repeat forever. After each random wait, a coroutine raises the light's
 * intensity, emits a burst of particles with a sound, holds for lightWaitTime, then fades the
 * light back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ElectricSparkController : MonoBehaviour
{
    public float lightWaitTime;
    public Vector2 waitTime = new Vector2(2f, 6f);
    /// <summary>
    /// Intensity is x when lerp is 0 and y when lerp is 1, so by default it rises from 0 to 3.
    /// </summary>
    public Vector2 lightIntensMaxMin = new Vector2(0f, 3f);

    private ParticleSystem particles;
    private Light pointLight;
    private AudioSource audioSource;

    public float lightChangeSpeed = 5;

    void Start()
    {
        particles = GetComponent<ParticleSystem>();
        pointLight = GetComponent<Light>();
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(SparkOn());
    }

    IEnumerator SparkOn()
    {
        while (true)
        {
            // Waits a random time between waitTime.x and waitTime.y seconds, 2 to 6 by default.
            yield return new WaitForSeconds(Random.Range(waitTime.x, waitTime.y));

            StartCoroutine(PointLightOnOff());
        }
    }

    IEnumerator PointLightOnOff()
    {
        float lerp = 0;

        // Clamp01 makes lerp land exactly on 1, so the inequality ends the loop. At speed 5 the
        // rise takes about 0.2 seconds.
        while (lerp != 1)
        {
            lerp = Mathf.Clamp01(lerp + lightChangeSpeed * Time.deltaTime);
            pointLight.intensity = Mathf.Lerp(lightIntensMaxMin.x, lightIntensMaxMin.y, lerp);
            yield return new WaitForEndOfFrame();
        }
        particles.Clear();
        // The integer Random.Range excludes its maximum, so 25 to 49 particles are emitted.
        particles.Emit(Random.Range(25, 50));
        audioSource.Play();

        yield return new WaitForSeconds(lightWaitTime);

        while (lerp != 0)
        {
            lerp = Mathf.Clamp01(lerp - lightChangeSpeed * Time.deltaTime);
            pointLight.intensity = Mathf.Lerp(lightIntensMaxMin.x, lightIntensMaxMin.y, lerp);
            yield return new WaitForEndOfFrame();
        }
    }
}
