/*
 * Floor lamp switched between Active (lit) and NonActive (dark) on each permitted use. Start
 * records the first material's emission colour and then blacks it out, so ActivateActive can
 * restore the recorded colour later. The Light component is switched along with the emission.
 */
using UnityEngine;

namespace Hub
{
    public class HubTorchere : Terminal
    {
        public Light light;
        private Renderer rend;
        private Color emColor;
 
        public override void Start()
        {
            base.Start();
            rend = GetComponent<Renderer>();
            light.enabled = false;
            // Must be read before the black is written below; otherwise the stored colour would be
            // black and the lamp could never glow.
            emColor = rend.materials[0].GetColor("_EmissionColor");
            rend.materials[0].SetColor("_EmissionColor", Color.black);
        }
 
 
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
            // Other states return false without change.
            return false;
        }
 
        protected override void ActivateActive()
        {
            rend.materials[0].SetColor("_EmissionColor",emColor);
            light.enabled = true;
            m_Sound.Play("TorchereClick", 5f, true);
        }
 
        public override void ActivateNonActive()
        {
            rend.materials[0].SetColor("_EmissionColor",Color.black);
            light.enabled = false;
            m_Sound.Play("TorchereClick", 5f, true);
        }
    }
}
