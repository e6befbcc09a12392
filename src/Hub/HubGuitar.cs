/*
 * Plays one of four guitar clips at random on each permitted use, by setting a random state and
 * performing it; each state's handler plays its own clip.
 */
using UnityEngine;

namespace Hub
{
    public class HubGuitar : Terminal
    {
        public override bool Use(Player sender)
        {  
            if (CanBeUsedBy(sender) == true)
            {				  
                // Random.Range with int arguments excludes the upper bound, so this yields 1 to 4
                // with equal odds and the default branch is never reached.
                switch(Random.Range(1,5))
                {					
                    case 1:
                        State = TerminalState.Active;
                        return Perform();
    					
                    case 2:
                        State = TerminalState.NonActive;
                        return Perform();
    					
                    case 3:
                        State = TerminalState.Error;
                        return Perform();
    					
                    case 4:
                        State = TerminalState.Broken;
                        return Perform();
    					
                    default:
                        return Perform();					
                }
            }
            // A sender that may not use the guitar gets false and no sound.
            return false;
        }
		
        protected override void ActivateActive()
        {
            m_Sound.Play("guitar_1", 15f, true);
        }
		
        public override void ActivateNonActive()
        {
            m_Sound.Play("guitar_2", 15f, true);
        }
		
        public override void ActivateError()
        {
            m_Sound.Play("guitar_3", 15f, true);
        }
		
        public override void ActivateBroken()
        {
            m_Sound.Play("guitar_4", 15f, true);
        }	
    }
}
