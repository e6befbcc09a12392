/*
 * A lever that clears radiation and powers the teleport terminal. An Error state is switched to
 * Active and run again through Perform.
 */
using UnityEngine;

namespace SideQuest11
{
    public class RadoffTerminal : Terminal
    {
        [Header("this")]
        public GameObject soundSource;
        public Animator lever;
        public GameObject effect; 
        public ParticleSystem rad;
        public ParticleSystem steam;

        public Terminal teleportTerminal;

        private bool flag;

        public override void Start()
        {
            base.Start();
        }

        public override void ActivateError()
        {
            State = TerminalState.Active;
            Perform();
        }

        protected override void ActivateActive()
        {
            // flag limits the lever animation, effects and quest event to the first activation.
            // teleportTerminal's State is set to Active without calling its Perform.
            if (!flag)
            {
                m_Sound.Play(soundSource, "Steam", 25);
                steam.Play();

                flag = true;
                lever.SetTrigger("Action");
                effect.SetActive(false);
                rad.Stop();
                m_Sound.Play("TerminalLever", 10f, true);
                teleportTerminal.State = TerminalState.Active;

                Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S11RadiationCleaned");
            }
            // This bubble is shown on every activation, including repeats.
            TextBubbles("Dialog:S11TheDoor:RadiationOff");
        }
    }
}
