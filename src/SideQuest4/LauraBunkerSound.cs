/*
 * Bunker audio driven by two static events. An emergency starts a one-shot signal clip that is
 * replayed every five seconds. Laura's deactivation stops that loop and plays the ending clip
 * once.
 */
using System.Collections;
using UnityEngine;

namespace SideQuest4
{
    public class LauraBunkerSound : MonoBehaviour
    {
        //Unity
        void Start()
        {
            LauraCoreTerminal.DeactivateLaura += LauraCoreTerminal_DeactivateLaura;
            LauraTerminal.EmeregencyStateEvent += LauraTerminal_EmeregencyStateEvent;
            // Both handlers use this AudioSource, so neither event may arrive before Start has
            // run.
            m_Sound = this.GetComponent<AudioSource>();
        }

        private void LauraTerminal_EmeregencyStateEvent()
        {
            this.m_Sound.loop = false;
            this.m_Sound.clip = AudioSystem.GetInstance().Clip("one_signal");
            this.StartCoroutine(Singnaling());
        }

        /// <summary>
        /// Handlers are added in Start but removed on disable, so enabling the object again does
        /// not resubscribe.
        /// </summary>
        private void OnDisable()
        {
            LauraCoreTerminal.DeactivateLaura -= LauraCoreTerminal_DeactivateLaura;
            LauraTerminal.EmeregencyStateEvent -= LauraTerminal_EmeregencyStateEvent;
        }

        //System
        private void LauraCoreTerminal_DeactivateLaura()
        {
            // Stopping coroutines ends the signal loop before the ending clip replaces it.
            this.StopAllCoroutines();
            m_Sound.loop = false;
            m_Sound.clip = AudioSystem.GetInstance().Clip("LauraEnding");
            m_Sound.Play();
        }

        //Coroutine
        private IEnumerator Singnaling()
        {
            // Restarts the clip and waits five seconds on each pass, until StopAllCoroutines ends
            // it.
            while (true)
            {
                m_Sound.Play();
                yield return YieldContainer.Get(5);
            }
        }

        //Fields
        private AudioSource m_Sound;
    }
}
