/*
 * Light that changes colour on Laura's events. The emergency event performs it in Active, which
 * applies the emergency colour. Deactivation performs it in Error, which applies the sad colour.
 * Each change fades the intensity down, swaps the colour and fades back up to the starting
 * intensity.
 */
using UnityEngine;

namespace SideQuest4
{
    public class LauraLight : Terminal
    {
        //Function
        void OnDisable()
        {
            LauraTerminal.EmeregencyStateEvent -= LauraTerminal_StateOfEmeregencyEvent;
            LauraCoreTerminal.DeactivateLaura -= LauraCoreTerminal_DeactivateLaura;
        }

        void OnEnable()
        {
            // Subscriptions follow enable and disable, so a disabled light ignores both events.
            LauraTerminal.EmeregencyStateEvent += LauraTerminal_StateOfEmeregencyEvent;
            LauraCoreTerminal.DeactivateLaura += LauraCoreTerminal_DeactivateLaura;
        }

        protected override void OnDestroy()
        {
            // OnDisable is called again here; removing a handler that is not attached has no
            // effect.
            base.OnDestroy();
            OnDisable();
        }

        private void LauraCoreTerminal_DeactivateLaura()
        {
            this.State = TerminalState.Error;
            this.Perform(true);
        }

        public override void ActivateError()
        {
            this.StartCoroutine(this.ChangeColor(this.m_SadColor));
        }

        private void LauraTerminal_StateOfEmeregencyEvent()
        {
            this.State = TerminalState.Active;
            this.Perform(true);
        }

        protected override void ActivateActive()
        {
            this.StartCoroutine(this.ChangeColor(this.m_EmeregencyColor));
        }

        /// <summary>
        /// The starting intensity is read on each call, so a change begun mid-fade fades back up to
        /// that lower value.
        /// </summary>
        private System.Collections.IEnumerator ChangeColor(Color p_Color)
        {
            Light l_Light = this.GetComponent<Light>();
            float l_Intensity = l_Light.intensity;
            // Step and wait are both 1/(intensity*10), so each fade lasts about intensity seconds.
            // For example, intensity 2 gives 40 steps of 0.05 each.
            for (float i = l_Intensity; i >= 0; i -= 1f / (l_Intensity * 10))
            {
                l_Light.intensity = i;
                yield return YieldContainer.Get(1f / (l_Intensity * 10));
            }

            // The colour is swapped at the bottom of the fade, when the light is at its dimmest.
            l_Light.color = p_Color;

            for (float f = 0; f <= l_Intensity; f += 1f / (l_Intensity * 10))
            {
                l_Light.intensity = f;
                yield return YieldContainer.Get(1f / (l_Intensity * 10));
            }

            yield return null;
        }

        //Fields
        public Color m_EmeregencyColor;
        public Color m_SadColor;
    }
}
