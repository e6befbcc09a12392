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
            // The base shows the bubble and does the one-time transit, generator and light setup;
            // only the generator slot is this terminal's own.
            base.ActivateActive();
            if (slotShown)
            {
                return;
            }
            slot.SetActive(true);
            slotShown = !slotShown;
        }

        public GameObject slot;

        private bool slotShown;
    }
}
