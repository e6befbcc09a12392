using UnityEngine;

namespace Hub
{
    /// <summary>
    /// Generator-powered transit terminal that also drives the linked station terminal, so both
    /// reach Active together.
    /// </summary>
    public class StationGeneratorTerminal : HubStationGeneratorTerminal
    {
        public override void ActivateNonActive()
        {
            // Without a generator nothing changes state; the player only hears the click and sees
            // the hint bubble.
            if (!TerminalUtility.ConsumeGenerator())
            {
                m_Sound.Play("TerminalAction", 10f);
                TextBubbles("Terminal:RequiresGenerator");
                return;
            }
            // The station terminal is switched first so its board is usable by the time this
            // terminal runs its own Active handler.
            stationTerminal.State = TerminalState.Active;
            stationTerminal.Perform();
            State = TerminalState.Active;
            Perform();
        }

        protected override void ActivateActive()
        {
            base.ActivateActive();
            TextBubbles("Dialog:S12HomeSweetHome:TransitActivated");
            // Guards the one-time side effects; the bubble above still shows on every later use.
            if (flagu)
            {
                return;
            }
            // Registers the destination locally and through WorldSync so other players see the
            // same transit unlocked.
            TransitSystem.instance.SetActive(thisDestination, true);
            WorldSync.TransitActivasion(thisDestination);
            slot.SetActive(true);
            flagu = !flagu;
            StartCoroutine(GeneratorStart());
            StartCoroutine(LightOn(light));
            lever.SetTrigger("Action");
            m_Sound.Play("TerminalLever", 10f);
            light.enabled = true;
        }

        public GameObject slot;

        private bool flagu;
    }
}
