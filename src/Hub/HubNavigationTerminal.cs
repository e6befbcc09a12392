/*
 * Hub navigation map. It starts with its emission turned off and lights it white on the Active
 * step. A use in Active reads which of the five room terminals and the admin terminal are in
 * NonActive, the state room terminals reach after opening their door. It passes the six flags to
 * the navigation window in that order. In other states, a use just performs the current state.
 */
using UnityEngine;

namespace Hub
{
    public class HubNavigationTerminal : Terminal
    {
        public HubRoomTerminal greenhouse;
        public HubRoomTerminal transit;
        public HubRoomTerminal fitness;
        public HubRoomTerminal recreation;
        public HubRoomTerminal cafeteria;
        public Terminal administation;
        private Renderer rend;

        public override void Start()
        {
            base.Start();
            rend = GetComponent<Renderer>();
            // Both this and ActivateActive use materials[0], so the emission key must be on the
            // first material.
            rend.materials[0].SetColor("_EmissionColor",Color.black);
        }
 
        protected override void ActivateActive()
        {
            rend.materials[0].SetColor("_EmissionColor",Color.white);
        }
 
        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
            {
                return false;
            }
 
            if (State == TerminalState.Active)
            {
                // Runs only the base Active step; the emission change in the override isn't
                // repeated on each use.
                base.ActivateActive();
                bool gh = false;
                bool tr = false;
                bool fn = false;
                bool rc = false;
                bool ct = false;
                bool ad = false;
 
                if (greenhouse.State == TerminalState.NonActive)
                {
                    gh = true;
                }
                
                if (transit.State == TerminalState.NonActive)
                {
                    tr = true;
                }
                
                if (fitness.State == TerminalState.NonActive)
                {
                    fn = true;
                }
                
                if (recreation.State == TerminalState.NonActive)
                {
                    rc = true;
                }
                
                if (cafeteria.State == TerminalState.NonActive)
                {
                    ct = true;
                }
                
                if (administation.State == TerminalState.NonActive)
                {
                    ad = true;
                }
 
                GUICanvasSoul.Instance.InstNavigationTerminalWindow(gh, tr, fn, rc, ct, ad);
            }
            else
            {
                Perform();
            }
            // Returns false on every path, including after opening the window.
            return false;
        }
 
        public override void ActivateError()
        {
            base.ActivateError();
            TextBubbles(m_Error);
        }
    }
}
