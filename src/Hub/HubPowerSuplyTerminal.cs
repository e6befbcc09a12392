/*
 * Power supply that brings the hub's lights up in red and unlocks the main generator. Its Active
 * step turns every listed light to NonActive, which is a red fade in HubLight. It then sets the
 * main terminal to Active without performing it and moves itself to NonActive. The first NonActive
 * step starts the small generator sound and reports the restart; later ones only say no restart is
 * needed.
 */
using System.Collections;
using UnityEngine;

namespace Hub
{
    public class HubPowerSuplyTerminal : Terminal
    {
        [Header("this")]
        public HubLight[] lights;
        public HubMainGeneratorTerminal mainTerminal;
        private bool flag;
 
        protected override void ActivateActive()
        {
            foreach (var l in lights)
            {
                l.State = TerminalState.NonActive;
                l.Perform();
            }
 
            mainTerminal.State = TerminalState.Active;
            State = TerminalState.NonActive;
            Perform();
        }
 
        public override void ActivateNonActive()
        {
            base.ActivateNonActive();            
            if (!flag)
            {
                flag = !flag;
                // Lifts the main terminal out of Error, so its next use opens the reactor window
                // instead of the error bubble.
                if (mainTerminal.State == TerminalState.Error)
                {
                    mainTerminal.State = TerminalState.Active;
                }
                TextBubbles("Dialog:S12HomeSweetHome:GeneratorRestarted");
                StartCoroutine(GeneratorStart());
            }
            else
            {
                TextBubbles("Dialog:S12HomeSweetHome:RestartNotRequired");
            }
        }
 
        public override void ActivateError()
        {
            base.ActivateError();
            TextBubbles("Dialog:Terminal:Error");
        }
 
        public IEnumerator GeneratorStart()
        {
            m_Sound.Play("GeneratorOn", 10F, true);
            yield return YieldContainer.Get(2F);
            m_Sound.Loop("GeneratorSmallWork", 10F);
        }
    }
}
