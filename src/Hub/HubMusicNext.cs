/*
 * Next-track button for the hub music player. It plays a click, stops the music object, advances
 * the track index kept on the play button and starts that track.
 */
using UnityEngine;

namespace Hub
{
    /// <summary>
    /// Steps the shared track index forward, wrapping from 12 back to 1.
    /// </summary>
    public class HubMusicNext : Terminal
    {
        [Header("This")] 
        public GameObject audioSource;
        public HubMusicPlay playButton;

        private Sound musicSource;

        public override void Start()
        {
            base.Start();
            musicSource = audioSource.GetComponent<Sound>();
        }

        protected override void ActivateActive()
        {
            m_Sound.Play("ButtonPress", 10f, true);
            musicSource.Stop(audioSource);
            playButton.current++;
            if (playButton.current > 12) 
            {
                playButton.current = 1;
            }
            // Playback restarts only if the source reports it isn't playing after the Stop.
            if (!musicSource.GetComponent<AudioSource>().isPlaying)
            {
                musicSource.Play(audioSource, "8bitMusic_" + playButton.current, 20);
            }
        }
    }
}
