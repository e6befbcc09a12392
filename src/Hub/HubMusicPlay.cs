/*
 * Play/pause button of the hub music player; it toggles the music object between stopped and
 * playing the current track.
 */
using UnityEngine;

namespace Hub
{
    public class HubMusicPlay : Terminal
    {
        [Header("This")] 
        public GameObject audioSource;
        private Sound musicSource;
        /// <summary>
        /// Shared track index, 1 to 12, also stepped by the next and previous buttons. The clip
        /// played is "8bitMusic_" followed by this number.
        /// </summary>
        public int current = 1;

        public override void Start()
        {
            base.Start();
            musicSource = audioSource.GetComponent<Sound>();
        }

        protected override void ActivateActive()
        {
            m_Sound.Play("ButtonPress", 10f, true);
            var src = musicSource.GetComponent<AudioSource>();
            if (src.isPlaying)
            {
                musicSource.Stop(audioSource);
            }
            else {                  
                musicSource.Play(audioSource, "8bitMusic_" + current,30);
            }            
        }               
    }
}
