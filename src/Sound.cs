/*
 * Plays clips fetched by name from AudioSystem through AudioSources it adds on demand, on its own
 * GameObject or on any object passed in. Overloads taking a SoundType look the clip up under the
 * id set by Init, so Init must come before them. Non-overlay one-shots and loops share the one
 * source on this object, so each replaces the previous clip. Overlay one-shots go to a pooled
 * OverlaySound placed at this position instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sound : MonoBehaviour
{
    string id;
    Dictionary<string, AudioClip> clips;
    /// <summary>
    /// Types listed here are played as non-overlay, so a repeat restarts on the shared source and
    /// does not stack copies.
    /// </summary>
    List<SoundType> single = new List<SoundType> { SoundType.Attack, SoundType.Death, SoundType.Idle, SoundType.Hunt, SoundType.Build };

    /// <summary>
    /// Returns a pitch factor between 0.8 and 1.2.
    /// </summary>
    public static float RandomPitch() { return Random.Range(0.8f, 1.2f); }

    public void Init(string id)
    {
        this.id = id;
    }
    /// <summary>
    /// Removes only this object's source; sources added to other actors are left in place.
    /// </summary>
    public void Free()
    {
        AudioSource source = gameObject.GetComponent<AudioSource>();
        if (source != null)
        {
            Destroy(source);
        }
    }

    AudioSource Source(GameObject obj)
    {
        AudioSource source = obj.GetComponent<AudioSource>();
        if (source == null)
        {
            source = obj.AddComponent<AudioSource>();
            // New sources are fully 3D with linear rolloff, so volume falls to zero at
            // maxDistance.
            source.spatialBlend = 1;
            source.rolloffMode = AudioRolloffMode.Linear;
        }

        return source;
    }

    public void Ambient(SoundType type, float distance = 10)
    {
        AudioSource source = Source(gameObject);
        // Leaves a running sound alone, so repeated calls do not restart it.
        if (source.isPlaying)
        {
            return;
        }

        AudioClip clip = AudioSystem.GetInstance().Clip(id, type.ToString());
        if (clip == null)
        {
            return;
        }

        source.clip = clip;
        source.maxDistance = distance;
        source.pitch = RandomPitch();

        source.Play();
    }

    public void Play(SoundType type, float distance = 10)
    {
        Play(AudioSystem.GetInstance().Clip(id, type.ToString()), distance, !single.Contains(type));
    }

    public void Play(string sound, float distance = 10, bool isOverlay = true)
    {
        Play(AudioSystem.GetInstance().Clip(sound), distance, isOverlay);
    }

    /// <summary>
    /// No caller here passes shufflePitch as true, so non-overlay plays keep the source's current
    /// pitch, which Ambient may already have randomized.
    /// </summary>
    void Play(AudioClip clip, float distance, bool isOverlay, bool shufflePitch = false)
    {
        if (clip == null)
        {
            return;
        }
        if (isOverlay)
        {
            OverlaySound overlay = Pool.Pop<OverlaySound>("OverlaySound");
            overlay.Play(clip, transform.position, distance);
        }
        else
        {
            AudioSource source = Source(gameObject);
            source.maxDistance = distance;
            source.loop = false;
            source.clip = clip;
            if (shufflePitch)
            {
                source.pitch = RandomPitch();
            }

            source.Play();
        }
    }
    public void Play(GameObject actor, string sound, float distance = 10)
    {
        // Plays on the actor's own source, so the sound comes from the actor's position and does
        // not touch this object's source.
        AudioSource source = Source(actor);
        source.clip = AudioSystem.GetInstance().Clip(sound);
        source.loop = false;
        source.maxDistance = distance;

        source.Play();
    }

    public void Loop(SoundType type, float distance = 10)
    {
        Loop(AudioSystem.GetInstance().Clip(id, type.ToString()), distance);
    }

    public void Loop(string sound, float distance = 10)
    {
        Loop(AudioSystem.GetInstance().Clip(sound), distance);
    }

    void Loop(AudioClip clip, float distance)
    {
        if (clip == null)
        {
            return;
        }

        AudioSource source = Source(gameObject);
        source.maxDistance = distance;
        source.clip = clip;
        source.loop = true;
        source.Play();
    }
    public void Loop(GameObject actor, string sound, float distance = 10)
    {
        AudioSource source = Source(actor);
        source.maxDistance = distance;
        source.loop = true;
        source.clip = AudioSystem.GetInstance().Clip(sound);
        source.Play();
    }

    /// <summary>
    /// Lets the current loop finish its pass and then stop, rather than cutting it off.
    /// </summary>
    public void StopLoop()
    {
        AudioSource source = Source(gameObject);
        source.loop = false;
    }

    public void Stop()
    {
        AudioSource source = Source(gameObject);
        source.Stop();
    }
    public void Stop(GameObject actor)
    {
        AudioSource source = Source(actor);
        source.Stop();
    }
}
