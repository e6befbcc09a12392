/*
 * Plays one looping ambient clip, fetched by id from AudioSystem, on the object's AudioSource, and
 * can fade it in. It can also fade the clip out, after which the whole game object is destroyed.
 * The fade coroutines share curVolume. When PlaySound is asked for accumulation, a per-second
 * countdown ends the sound with a 1.5-second fade once accumulationTime seconds have passed.
 */
using UnityEngine;
using System.Collections;

public class Ambient:MonoBehaviour
{
    private AudioSource audioSource;
    private string soundID;
    private float curVolume;
    /// <summary>
    /// Seconds left before the accumulation countdown fades the sound out. The countdown uses up
    /// this value as it runs, so set it before PlaySound.
    /// </summary>
    private int accumulationTime = 5;

    public int AccumulationTime
    {
        set
        {
            accumulationTime = value;
        }
    }

    void Start()
    {
        
    }

    public void PlaySound(string soundID, bool withAppearing, float time, bool withAccumulation)
    {
        this.soundID = soundID;
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
            audioSource.loop = true;
        }

        audioSource.clip = AudioSystem.GetInstance().Clip(soundID);
        audioSource.Play();

        if (withAppearing)
        {
            curVolume = 0f;
            audioSource.volume = curVolume;
            // Clears any running fade or countdown, so a pending fade-out cannot keep lowering the
            // volume or destroy the object after this restart.
            StopAllCoroutines();
            StartCoroutine(AppearAudio(time));
        }
        if (withAccumulation)
        {
            // Started by name, so StopAllCoroutines in a later PlaySound or StopSound also cancels
            // it.
            StartCoroutine("AccumulationCounting");
        }
    }

    public void StopSound(bool withDamping, float time, float withVolume = 1f)
    {
        if (!withDamping)
        {
            audioSource.Stop();
        }
        else
        {
            curVolume = withVolume;
            StopAllCoroutines();
            StartCoroutine(FadeAudio(time));
        }
    }

    private IEnumerator FadeAudio(float time)
    {
        while (curVolume > 0f)
        {
            // With time 1.5 and a start volume of 1, the volume drops by about 0.67 per second and
            // reaches zero after roughly 1.5 seconds.
            curVolume -= Time.deltaTime * (1f / time);
            audioSource.volume = Mathf.Clamp01(curVolume);
            yield return new WaitForEndOfFrame();
        }

        audioSource.Stop();
        // Destroys the host object, not just the component, so every damped stop removes the
        // sound's object.
        Destroy(gameObject);
    }

    private IEnumerator AppearAudio(float time)
    {
        while (curVolume < 1f)
        {
            curVolume += Time.deltaTime * (1f / time);
            audioSource.volume = Mathf.Clamp01(curVolume);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator AccumulationCounting()
    {
        while (accumulationTime > 0)
        {
            accumulationTime--;
            yield return new WaitForSeconds(1f);
        }

        StopSound(true, 1.5f, 1f);
    }
}
