using System;

namespace SideQuest7
{
    /// <summary>
    /// Generator that turns the lights back on; every phantom subscribed to LightOn dies with it.
    /// </summary>
    public class GeneratorTerminal : Terminal
    {
        public static event Action LightOn;

        protected override void ActivateActive()
        {
            base.ActivateActive();
            if (LightOn != null)
            {
                LightOn();
            }
            State = TerminalState.NonActive;
            Perform();
        }
    }
}
