/*
 * Previous-track button. It clicks, stops the music object, steps back the index held by the play
 * button and starts that track if the source isn't playing.
 */
using UnityEngine;

namespace Hub
{
    /// <summary>
    /// Steps the index back; 1 wraps to 12.
    /// </summary>
    public class HubMusicPrev : Terminal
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
            playButton.current--;
            // Using <= 0 also catches an index that was already 0 or less before the decrement.
            if (playButton.current <= 0) {
                playButton.current = 12;
            }
            if (!musicSource.GetComponent<AudioSource>().isPlaying)
            {
                musicSource.Play(audioSource, "8bitMusic_" + playButton.current, 20);
            }
        }
    }
}
