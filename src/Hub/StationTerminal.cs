/*
 * Keeps a station's board material in step with the cart's current destination. When the terminal
 * is Active and the player is permitted, Use opens the transit window for this station's location;
 * otherwise it hands control to Perform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Hub
{
    public class StationTerminal : Terminal
    {
        public override void Start()
        {
            base.Start();
            // Loads one board material per destination, Hub to Vapor3.
            for (Destinations destinations = Destinations.Hub; destinations <= Destinations.Vapor3; destinations++)
            {
                // The path is built from the enum name, so the Hub entry loads
                // Materials/StationNameHub. Every value from Hub through Vapor3 needs such a
                // material, or the dictionary holds null for it.
                tabloMaterials.Add(destinations, Resources.Load<Material>("Materials/StationName" + destinations));
            }
        }

        private void Update()
        {
            // Materials are only reassigned when the cart's destination changed since the last
            // frame.
            if (cartCurrentPosition == Cart.instance.current)
            {
                return;
            }
            cartCurrentPosition = Cart.instance.current;
            // Renderer.materials returns a copy, so slot 3 is changed on the copy and the whole
            // array is written back.
            Material[] materials = vokzalMesh.materials;
            materials[3] = tabloMaterials[cartCurrentPosition];
            vokzalMesh.materials = materials;
        }

        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
            {
                return false;
            }
            if (State == TerminalState.Active)
            {
                base.ActivateActive();
                GUICanvasSoul.Instance.InstTransitWindow(currentLocation);
            }
            else
            {
                Perform();
            }
            return true;
        }

        protected override void ActivateActive()
        {
        }

        public override void ActivateError()
        {
            base.ActivateError();
            TextBubbles(m_Error);
        }

        public Destinations currentLocation;

        private Destinations cartCurrentPosition;

        public Renderer vokzalMesh;

        public Material tabloAvailable;

        public Material tabloHydra;

        public Material tabloHub;

        public Material tabloHarrington;

        public Material tabloBridge;

        private Dictionary<Destinations, Material> tabloMaterials = new Dictionary<Destinations, Material>();
    }
}
