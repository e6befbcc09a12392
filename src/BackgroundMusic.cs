/*
 * Drives the single background AudioSource. By default a coroutine queue cycles the onground clips
 * in order, waiting each clip's length before the next. Most other requests stop the queue first,
 * and only Start and PlayMusic restart it. Fades go through RunSmoothStop, which cancels an
 * earlier fade and lowers the volume to zero. It then restores the shared static volume and may
 * pick a random track or hand a clip id to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
    public delegate void PlaySound(string id);

    public List<AudioClip> audioClipsOnground;
    public List<AudioClip> audioClipsUnderground;
    public AudioSource source;

    /// <summary>
    /// Shared across instances, so Awake applies it to each new source and a finished fade restores
    /// it after dropping the volume to zero.
    /// </summary>
    private static float volume = 1f;
    private IEnumerator stopSmooth;
    private IEnumerator queue;

    /// <summary>
    /// Makes the first SetRandomMusic call that gets past its guard play onground clip 0 instead of
    /// a random one.
    /// </summary>
    private bool firstPlayed = false;
    private bool isBattle = false;
    /// <summary>
    /// Index of the last randomly chosen onground clip, starting at 0; random picks skip it to
    /// avoid an immediate repeat.
    /// </summary>
    private int lastPlayed;

    public static BackgroundMusic Instance
    {
        get;
        private set;
    }
    public static float Volume
    {
        get
        {
            return BackgroundMusic.volume;
        }
        set
        {
            BackgroundMusic.volume = value;

            if(Instance != null)
            {
                Instance.source.volume = value;
            }
        }
    }

    public bool IsPlaying
    {
        get
        {
            return this.source.isPlaying;
        }
    }

    public bool Block { get; set; }

    private void Awake()
    {
        // Only the first awakened component becomes Instance; later ones still apply the volume to
        // their own source, but setting Volume does not reach them.
        if (Instance == null)
            Instance = this;

        this.source.volume = BackgroundMusic.Volume;
    }

    private void Start()
    {
        this.RunQueue(true);
    }

    public void SetSourceEnable(bool state)
    {
        this.source.enabled = state;
    }

    /// <summary>
    /// Set random music from list
    /// </summary>
    public void SetRandomMusic()
    {
        // Does nothing while a clip plays or Block is set, so it only fills silence.
        if (this.source.isPlaying || this.Block)
            return;

        if (!this.firstPlayed)
        {
            this.firstPlayed = true;
            source.clip = this.audioClipsOnground[0];
            source.Play();
            return;
        }

        // About 80% of calls pick a track; the rest leave the source silent until the next call.
        float time = Random.Range(0, 1f);
        
        if (time > 0.2f)
        {
            int audio = Random.Range(0, audioClipsOnground.Count);
            // A repeated index retries through recursion. For example, with three clips and
            // lastPlayed 1, rolling 1 calls again until 0 or 2 comes up, though the retry can also
            // land in the silent 20%.
            if (lastPlayed == audio)
            {
                SetRandomMusic();
                return;
            }
            lastPlayed = audio;
            source.clip = audioClipsOnground[audio];
            source.Play();
        }
    }

    public void PlayRandomMusic()
    {
        this.RunQueue(false);
        int audio = Random.Range(0, audioClipsOnground.Count);
        if (lastPlayed == audio)
        {
            // Falls back to SetRandomMusic on a repeated index, which does nothing while the
            // previous clip is still playing.
            SetRandomMusic();
            return;
        }
        lastPlayed = audio;
        source.clip = audioClipsOnground[audio];
        source.Play();
    }

    /// <summary>
    /// Back to the onground music: the queue goes on from the first clip.
    /// </summary>
    public void PlayMusic(int id = 0)
    {
        source.clip = audioClipsOnground[id];
        source.loop = false;
        source.Play();
        this.RunQueue(true);
    }

    public void PlayEndingMusic(string soundId)
    {
        this.RunQueue(false);
        source.clip = AudioSystem.GetInstance().Clip(soundId);
        source.loop = false;
        source.Play();
    }

    public void PlayBunkerMusic(int id = 0)
    {
        this.RunQueue(false);
        source.clip = audioClipsUnderground[id];
        source.loop = true;
        source.Play();
    }

    public void PlaySummerMusic()
    {
        this.RunQueue(false);
        source.clip = AudioSystem.GetInstance().Clip("SummerMusic");
        source.loop = true;
        source.Play();
    }

    public void PlayBattle()
    {

        // Repeated calls during a battle are ignored, so the fade is not restarted. The Fight clip
        // starts only once the fade reaches zero, through callbackAfterStop, and then loops.
        if (this.isBattle == false)
        {
            this.isBattle = true;
            this.RunSmoothStop(false, "Fight", new PlaySound(this.callbackAfterStop));
        }
    }
    void callbackAfterStop(string soundId)
    {
        source.clip = AudioSystem.GetInstance().Clip(soundId);
        source.loop = true;
        source.Play();
    }

    public void StopBattle()
    {
        if (this.isBattle == true)
        {
            this.isBattle = false;
            // Fades out, then may start a random onground track through SetRandomMusic.
            this.RunSmoothStop(true, string.Empty, null);
        }
    }
    public void StopMusic(bool randomAfterStop = false)
    {
        if (!this.IsPlaying)
            return;
        this.RunSmoothStop(randomAfterStop, string.Empty, null);
    }

    private void RunSmoothStop(bool randomAfterStop = false, string soundid = "", PlaySound callback = null)
    {
        // Cancelling the earlier fade keeps two coroutines from writing the volume at once; the
        // cancelled fade never calls its callback.
        if (this.stopSmooth != null)
        {
            this.StopCoroutine(this.stopSmooth);
        }
        this.RunQueue(false);

        this.stopSmooth = this.StopSmootly(randomAfterStop, soundid, callback);
        this.StartCoroutine(this.stopSmooth);
    }

    private IEnumerator StopSmootly(bool randomAfterStop = false, string soundid = "", PlaySound callback = null)
    {
        // The volume doubles as the remaining fade time, so a volume of 1 fades out in about one
        // second and 0.5 in about half a second.
        float time = source.volume;
        while (time > 0)
        {
            time -= Time.deltaTime;
            source.volume = time;
            yield return new WaitForEndOfFrame();
        }
        source.Stop();
        // Restores the shared volume, so the next clip is audible after the fade left the source
        // at zero or below.
        source.volume = BackgroundMusic.volume;
        source.clip = null;
        if (randomAfterStop)
            this.SetRandomMusic();

        if (callback != null)
            callback(soundid);

        this.stopSmooth = null;
    }

    #region Queue music

    /// <summary>
    /// The queue plays while no other music is asked for; every other track stops it.
    /// </summary>
    private void RunQueue(bool run)
    {
        if (this.queue != null)
        {
            this.StopCoroutine(this.queue);
        }
        // Always stops the previous queue first, so at most one queue coroutine runs.
        this.queue = run ? this.MusicQueue() : null;
        if (run)
        {
            this.StartCoroutine(this.queue);
        }
    }

    private IEnumerator MusicQueue()
    {
        int i = 0;
        while (true)
        {
            source.clip = audioClipsOnground[i];
            source.Play();
            // Waits the full clip length, so the next clip starts roughly as the current one ends,
            // wrapping to index 0 after the last.
            yield return new WaitForSeconds(source.clip.length);
            i++;
            if (i > audioClipsOnground.Count - 1)
                i = 0;

        }
    }
    #endregion
}
