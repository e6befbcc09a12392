/*
 * Runs a countdown sequence from a terminal. The first activation swaps the states of two doors
 * and a second terminal, raises static events for listeners such as SmokeGuyDoor, and after a
 * delay counts down in seconds with subtitles. When the countdown ends, the terminal is set to
 * Error and performed. Its first error handling releases the dark matter effects and switches the
 * doors again. m_Flag and m_FlagError make each of those changes happen once; later calls only
 * show text bubbles.
 */
using System.Collections;
using UnityEngine;

namespace SideQuest8
{
    public class TerminalDoorSpecial : Terminal
    {
        /// <summary>
        /// The events are static, so subscribers hear every instance of this terminal and must
        /// unsubscribe themselves, as SmokeGuyDoor does in OnDestroy.
        /// </summary>
        public delegate void MegafonEventHandler(float p_TimeInSec);
        public static event MegafonEventHandler StartSingnalingEvent;
        public static event MegafonEventHandler StartSpeakEvent;
        public static event MegafonEventHandler OffLights;
        public static event MegafonEventHandler OnStopSpeak;

        [Header("This terminal")]
        public Terminal m_WRTerminalDoor;

        public Door m_WRDoor;
        public ParticleSystem m_DarkMatterParts;
        public BoxCollider m_DarkMatterEffectTrigger;
        public AudioSource m_DarkMatterAudio;
        public UsableBehaviors m_LightBehaviour;
        public float m_Seconds = 60;
        public Door m_Door;
        public string[] m_DoorOpened;
        public SubtitlesArea m_SubtitlesArea;

        private bool m_Flag;
        private bool m_FlagError;

        protected override void ActivateActive()
        {
            base.ActivateActive();
            Action();
        }

        public override void ActivateNonActive()
        {
            base.ActivateNonActive();

            // After the first Action, a NonActive activation does nothing beyond the base
            // handling.
            if (m_Flag)
            {
                return;
            }

            Action();
        }

        private void Action()
        {
            if (!m_Flag)
            {
                // Set first, so any repeat call from either activation path takes the else branch
                // and shows m_DoorOpened instead.
                m_Flag = true;
                State = TerminalState.NonActive;
                TextBubbles(m_Active);
                Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.Reached, "ActivateLaboratoryTerminal");
                m_WRDoor.State = TerminalState.Active;
                m_WRDoor.Perform(true);
                m_WRTerminalDoor.State = TerminalState.Broken;
                m_WRTerminalDoor.Perform(true);
                m_Door.State = TerminalState.Error;
                m_Door.Perform(true);

                StartCoroutine(Delay());
                m_LightBehaviour.Perform(null);
            }
            else
            {
                TextBubbles(m_DoorOpened);
            }
        }

        public override void ActivateError()
        {
            if (!m_FlagError)
            {
                m_FlagError = true;
                // main is a struct view onto the particle system, so setting playOnAwake through
                // this copy still changes the system.
                var dm = m_DarkMatterParts.main;
                dm.playOnAwake = true;
                m_DarkMatterParts.Play(true);
                m_DarkMatterEffectTrigger.enabled = true;
                m_DarkMatterAudio.Play();
                m_ShowPopup = false;
                m_WRDoor.State = TerminalState.NonActive;
                m_WRDoor.Perform(true);
                m_WRTerminalDoor.State = TerminalState.Active;
                m_WRTerminalDoor.Perform(true);
                m_Door.State = TerminalState.Broken;
                m_Door.Perform(true);
            }
            else
            {
                // Later errors fall back to the base handling plus the m_Error bubbles.
                base.ActivateError();
                TextBubbles(m_Error);
            }
        }

        private IEnumerator Delay()
        {
            // The countdown starts only after m_LifeTime has passed since the signaling event.
            StartSingnalingEvent?.Invoke(0);
            yield return YieldContainer.Get(m_LifeTime);
            StartCoroutine(Timer(m_Seconds));
        }

        private IEnumerator Timer(float p_Time)
        {
            MindSystem.Think("S8TimeStart", m_Player);
            StartSpeakEvent?.Invoke(p_Time);

            var time = Mathf.RoundToInt(p_Time);
            // Counts from the rounded time down to 0 inclusive, one second per step. With
            // m_Seconds = 60 that is 61 ticks, and the thought at 30 comes halfway through.
            for (int i = time; i >= 0; i--)
            {
                if (i == 30)
                {
                    MindSystem.Think("S8TimeIsUp", m_Player);
                }

                // Subtitles appear only while the local player is inside m_SubtitlesArea; the
                // countdown runs either way.
                if (m_SubtitlesArea.showSubtitles)
                {
                    GUICanvasSoul.Instance.GameInterface.SubtitlesController.ShowSubtitles("Dialog:S1Prisoners:Speaker".T(), "Dialog:S8DarkMatter:Timer".T() + " " + i.ToString() + "...", 1f);
                }

                yield return YieldContainer.Get(1);
            }

            // The S8TimeIsUp thought is given again here, so it plays both at 30 and when the
            // count reaches zero.
            MindSystem.Think("S8TimeIsUp", m_Player);
            OnStopSpeak?.Invoke(0);
            Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S8TimerIsEnded");

            State = TerminalState.Error;
            this.Perform(true);
        }
    }
}
