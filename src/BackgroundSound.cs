/*
 * Plays background audio from one shared instance. One-shot clips go through this object's
 * AudioSource, ambient sounds run on child objects made from a prefab loaded from Resources, and
 * battle music is passed on to BackgroundMusic. Ambient objects are kept by sound name, so
 * starting the same name again does not make a second copy. One-shot names are kept until their
 * clip length has passed, so repeats inside that time are dropped. Block stops PlayBattle from
 * taking effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BackgroundSound : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it as it is.
    /// </summary>
    public static BackgroundSound instance;
    private AudioSource m_AudioSource;

    public bool Block { get; set; }

    /// <summary>
    /// Fetches the required AudioSource lazily, so calls made before Awake still get a source.
    /// </summary>
    public AudioSource Audio
    {
        get
        {
            if (m_AudioSource == null)
            {
                m_AudioSource = GetComponent<AudioSource>();
            }
            return m_AudioSource;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        m_AudioSource = Audio;
    }

    #region Battle

    /// <summary>
    /// Does nothing while Block is set. Otherwise it starts battle music and sets the music's own
    /// Block flag, which StopBattle clears again.
    /// </summary>
    public void PlayBattle()
    {
        if (Block)
        {
            return;
        }

        BackgroundMusic.Instance.PlayBattle();
        BackgroundMusic.Instance.Block = true;
    }
    public void StopBattle()
    {
        BackgroundMusic.Instance.StopBattle();
        BackgroundMusic.Instance.Block = false;
    }

    #endregion

    #region Ambient

    GameObject ambientPrefab;
    /// <summary>
    /// Maps each sound name to its ambient object. An entry can hold an object that was destroyed,
    /// and Unity compares such an object equal to null.
    /// </summary>
    Dictionary<string, GameObject> ambients = new Dictionary<string, GameObject>();

    public void PlayAmbient(string soundName, bool withAppearing = false, float time = 1.5f, bool withAccumulation = false)
    {
        if (ambientPrefab == null)
        {
            ambientPrefab = Resources.Load("Prefabs/AmbientPrefab") as GameObject;
        }

        // In accumulation mode, a repeat call for a live ambient only resets its AccumulationTime
        // to 5 and does not start a second copy. An entry whose object was destroyed is replaced
        // with a new one.
        if (withAccumulation)
        {
            if (ambients.ContainsKey(soundName))
            {
                if(ambients[soundName] == null)
                {
                    GameObject obj = CreateAmbient();
                    obj.GetComponent<Ambient>().AccumulationTime = 5;
                    obj.GetComponent<Ambient>().PlaySound(soundName, withAppearing, time, withAccumulation);

                    ambients[soundName] = obj;

                    return;
                }

                ambients[soundName].GetComponent<Ambient>().AccumulationTime = 5;

                return;
            }

            GameObject newObj = CreateAmbient();
            newObj.GetComponent<Ambient>().AccumulationTime = 5;
            newObj.GetComponent<Ambient>().PlaySound(soundName, withAppearing, time, withAccumulation);

            ambients.Add(soundName, newObj);

            return;
        }

        // Without accumulation, a name already in the map is ignored, even if its object has since
        // been destroyed.
        if (ambients.ContainsKey(soundName))
        {
            return;
        }

        GameObject ambient = CreateAmbient();
        ambients.Add(soundName, ambient);

        ambient.GetComponent<Ambient>().PlaySound(soundName, withAppearing, time, withAccumulation);
    }
    GameObject CreateAmbient()
    {
        GameObject obj = Instantiate(ambientPrefab) as GameObject;
        // Parenting under this object means the ambients are destroyed together with it.
        obj.transform.parent = transform;

        return obj;
    }

    public void StopAmbient(string soundName, bool withDamping = false, float time = 1.5f)
    {
        if (!ambients.ContainsKey(soundName))
        {
            return;
        }

        ambients[soundName].GetComponent<Ambient>().StopSound(withDamping, time, 1f);

        // With damping, the object is not destroyed here. Either way the name is removed, so a
        // later PlayAmbient creates a new object.
        if (!withDamping)
        {
            Destroy(ambients[soundName]);
        }

        ambients.Remove(soundName);
    }

    #endregion

    #region Play

    public void PlaySoundIgnoringListener(string p_SoundName)
    {
        // Lets this one-shot be heard while the AudioListener is paused. The flag stays set on the
        // shared source for later sounds.
        Audio.ignoreListenerPause = true;
        Audio.PlayOneShot(AudioSystem.GetInstance().Clip(p_SoundName));
    }

    HashSet<string> playingSounds = new HashSet<string>();

    public void PlaySound(string p_SoundName, float p_WaitTime = 0)
    {
        // A name is in playingSounds only from the moment it starts until its clip length has
        // passed. Calls made during the optional delay are not blocked, so two delayed calls can
        // both play.
        if (playingSounds.Contains(p_SoundName))
        {
            return;
        }

        StartCoroutine(PlaySoundProcess(p_SoundName, p_WaitTime));
    }

    IEnumerator PlaySoundProcess(string soundName, float waitTime)
    {
        if (waitTime > 0.01f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        playingSounds.Add(soundName);
        AudioClip clip = AudioSystem.GetInstance().Clip(soundName);
        Audio.PlayOneShot(clip);

        // Waits in real time, so a 2-second clip frees its name after 2 seconds even when
        // timeScale is 0.
        yield return new WaitForSecondsRealtime(clip.length);

        playingSounds.Remove(soundName);
    }

    #endregion
}
