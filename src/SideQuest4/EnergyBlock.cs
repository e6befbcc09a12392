/*
 * Energy block opened over two uses. The first plays the open animation and sound, hides the popup
 * and moves to Broken. The next raises EnergyBlockEvent with the first active text and sadness,
 * puts the door in Error and performs it, plays sparks and a zap, and parks in NonActive. In
 * NonActive only the open animation is replayed.
 */
using SideQuest4;
using UnityEngine;

namespace SideQuest4
{
    public class EnergyBlock : Terminal
    {
        public Door m_Door;
        public ParticleSystem m_Parts;
        public Terminal m_OtherDoorTerminal;

        public delegate void EnergyBlockEventHandler(string p_ID, LauraTerminal.Emotion p_Emotion);

        public static event EnergyBlockEventHandler EnergyBlockEvent;

        protected override void ActivateActive()
        {
            this.GetComponent<Animator>().SetTrigger("Open");
            m_Sound.Play("DoorOpen", 10f, true);
            m_ShowPopup = false;
            // Broken is set without Perform, so the door part runs on the next use.
            State = TerminalState.Broken;
        }

        public override void ActivateBroken()
        {
            // Both m_Active and the event are used without checks: the array needs at least one
            // entry and the event at least one handler.
            EnergyBlockEvent(m_Active[0], LauraTerminal.Emotion.Sadness);
            m_Door.State = TerminalState.Error;
            m_Door.Perform(true);
            m_Parts.Play();
            m_Sound.Play("ElectricZap", 15f, true);
            // The other door terminal is optional and is switched only when assigned.
            if (m_OtherDoorTerminal != null)
            {
                m_OtherDoorTerminal.State = TerminalState.NonActive;
            }
            State = TerminalState.NonActive;
        }

        public override void ActivateNonActive()
        {
            m_ShowPopup = false;
            this.GetComponent<Animator>().SetTrigger("Open");
        }
    }
}
