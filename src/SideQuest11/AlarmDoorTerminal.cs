/*
 * Alarm terminal: activation puts the door into its Error state and this terminal into NonActive,
 * starts a red pulse on each light, sets the scientists' Move trigger, loops the signaling sound
 * and plays the S11Alarm speech. ActivateNonActive adds the door-opened text to the base behavior.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SideQuest11
{
    public class AlarmDoorTerminal : Terminal
    {
        [Header("this")]
        public Door door;
        public Light[] lights;
        public Animator scientists;
        public GameObject signalingSource;

        protected override void ActivateActive()
        {
            door.State = TerminalState.Error;
            door.Perform(true);
            State = TerminalState.NonActive;
            Perform(true);
            foreach (Light light in lights)
                StartCoroutine(StartSignaling(light));
            scientists.SetTrigger("Move");
            m_Sound.Loop(signalingSource, "signaling", 25);
            MindSystem.Speech("S11Alarm", m_Player, true);
        }
        public override void ActivateNonActive()
        {
            base.ActivateNonActive();
            TextBubbles(new string[] { "Dialog:Terminal:DoorOpened" });
        }

        /// <summary>
        /// Fades the light to zero at 2 per second on fixed steps while turning it red; a light at
        /// 1 takes 0.5 s. It then pulses forever between the original intensity and zero.
        /// MoveTowards lands exactly on its target, so each != loop ends. The pulse step is 10
        /// times delta time per 0.04 s wait, so pulse speed follows frame time.
        /// </summary>
        IEnumerator StartSignaling(Light light)
        {
            float l_IntensityInit = light.intensity;

            while (light.intensity != 0)
            {
                light.intensity = Mathf.MoveTowards(light.intensity, 0, Time.deltaTime * 2);
                light.color = Color.red;
                yield return YieldContainer.FixedUpdate;
            }
            // A light that started at zero has no level to pulse back to and stays dark.
            if (l_IntensityInit == 0)
                yield break;
            while (true)
            {
                while (light.intensity != l_IntensityInit)
                {
                    light.intensity = Mathf.MoveTowards(light.intensity, l_IntensityInit, Time.deltaTime * 10);
                    yield return YieldContainer.Get(0.04f);
                }
                while (light.intensity != 0)
                {
                    light.intensity = Mathf.MoveTowards(light.intensity, 0, Time.deltaTime * 10);
                    yield return YieldContainer.Get(0.04f);
                }
            }
        }
    }
}
