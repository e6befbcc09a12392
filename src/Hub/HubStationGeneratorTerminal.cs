/*
 * Generator at a transit station. Its NonActive step activates the linked station terminal and
 * moves itself to Active. The Active step always shows a bubble. On its first run it also
 * registers this destination with the station terminal, TransitSystem and WorldSync, pulls the
 * lever, starts the generator sound and fades the light up.
 */
using System.Collections;
using UnityEngine;

namespace Hub
{
    public class HubStationGeneratorTerminal : Terminal
    {
        public Animator lever;
        public Light light;
        public StationTerminal stationTerminal;
        public Destinations thisDestination;
        /// <summary>
        /// Keeps the activation from repeating on later Active steps.
        /// </summary>
        private bool transitActivated;
 
        public override void ActivateNonActive()
        {
            stationTerminal.State = TerminalState.Active;
            stationTerminal.Perform();
            State = TerminalState.Active;
            Perform();
        }
 
        protected override void ActivateActive()
        {
            base.ActivateActive();
            TextBubbles("Dialog:S12HomeSweetHome:TransitActivated");
            if (!transitActivated)
            {
                stationTerminal.currentLocation = thisDestination;
                TransitSystem.instance.SetActive(thisDestination, true);
                WorldSync.TransitActivasion(thisDestination);
                transitActivated = !transitActivated;
                StartCoroutine(GeneratorStart());
                StartCoroutine(LightOn(light));
                lever.SetTrigger("Action");
                m_Sound.Play("TerminalLever", 10f, true);
                light.enabled = true;
            }
        }
 
        public IEnumerator GeneratorStart()
        {
            m_Sound.Play("GeneratorOn", 25f, true);
            yield return YieldContainer.Get(2f);
            m_Sound.Loop("GeneratorSmallWork", 25f);
        }
 
        public IEnumerator LightOn(Light light)
        {
            light.enabled = true;
            float intensity = light.intensity;
            // Ramps from 0 to the light's set intensity in 0.1 steps every 0.1 s; an intensity of
            // 2 takes about 2 s.
            for (float f = 0; f <= intensity; f+=0.1f)
            {
                light.intensity = f;
                yield return YieldContainer.Get(0.1f);
            }
        }
    }
}
