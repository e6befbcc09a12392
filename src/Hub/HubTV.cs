/*
 * TV that switches between Active and NonActive on each permitted use. Active clicks, loops white
 * noise and shows the noise object. NonActive stops the sound, clicks and hides it.
 */
using UnityEngine;

namespace Hub
{
    public class HubTV : Terminal
    {
        public GameObject noise;
        
        public override bool Use(Player sender)
        {
            if (CanBeUsedBy(sender))
            {
                switch (State)
                {
                    case TerminalState.Active:
                        {
                            State = TerminalState.NonActive;
                            Perform();
                            return true;
                        }
                    case TerminalState.NonActive:
                        {
                            State = TerminalState.Active;
                            Perform();
                            return true;
                        }
                }
            }
            // Any other state, or a sender that may not use it, gives false and no change.
            return false;
        }
 
        protected override void ActivateActive()
        {
            m_Sound.Play("TvClick", 8f, true);
            m_Sound.Loop("WhiteNoise", 8f);
            var s = GetComponent<AudioSource>();
            s.spread = 180f;
            noise.SetActive(true);
        }
 
        public override void ActivateNonActive()
        {
            // Stop comes before the click, so the looping noise ends and only the click plays.
            m_Sound.Stop();
            m_Sound.Play("TvClick", 8f, true);
            noise.SetActive(false);
        }
 
        public override void ActivateError()
        {
           
        }       
    }
}
