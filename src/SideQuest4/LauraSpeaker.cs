/*
 * Shows Laura's lines once an emergency has started. It listens for say and emergency events.
 * After the first emergency, each say event shows the converted, upper-cased text as a dialog on
 * this object for five seconds and plays the given emotion sound.
 */
using UnityEngine;
using System;

namespace SideQuest4
{
    public class LauraSpeaker : MonoBehaviour
    {
        void Start()
        {
            // The Sound component is added at runtime, after OnEnable has already subscribed.
            m_Sound = this.gameObject.AddComponent<Sound>();
            m_Dialog = this.gameObject.AddComponent<DialogCreator>();
        }

        void OnDisable()
        {
            LauraTerminal.LauraSayEvent -= LauraTerminal_LauraSayEvent;
            LauraTerminal.EmeregencyStateEvent -= LauraTerminal_StateOfEmeregencyEvent;
        }

        /// <summary>
        /// Unsubscribes on destroy as well as on disable; removing an absent handler has no effect.
        /// </summary>
        public void OnDestroy()
        {
            LauraTerminal.LauraSayEvent -= LauraTerminal_LauraSayEvent;
            LauraTerminal.EmeregencyStateEvent -= LauraTerminal_StateOfEmeregencyEvent;
        }

        void OnEnable()
        {
            LauraTerminal.LauraSayEvent += LauraTerminal_LauraSayEvent;
            LauraTerminal.EmeregencyStateEvent += LauraTerminal_StateOfEmeregencyEvent;
        }

        private void LauraTerminal_StateOfEmeregencyEvent()
        {
            this.m_ShouldReact = true;
        }

        private void LauraTerminal_LauraSayEvent(string p_MessageStringID, string p_EmotionSoundID)
        {
            // Say events before the first emergency are dropped; this class never clears the flag.
            if (!m_ShouldReact)
            {
                return;
            }
            // m_Sound is checked because a say event can arrive after OnEnable but before Start
            // has added the component.
            if (this.gameObject != null && GUICanvasSoul.Instance && m_Sound)
            {
                // The ID is converted with T(), upper-cased and shown for m_MessageLifeTime, which
                // is 5 seconds.
                GUICanvasSoul.Instance.InstDialog(gameObject, p_MessageStringID.T().ToUpper(), true, m_MessageLifeTime);
                m_Sound.Play(p_EmotionSoundID, 5, true);
            }
        }

        private bool m_ShouldReact = false;
        private float m_MessageLifeTime = 5f;
        private Sound m_Sound;
        private DialogCreator m_Dialog;
    }
}
