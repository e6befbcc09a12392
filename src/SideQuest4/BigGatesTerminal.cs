/*
 * Gate terminal that needs a quest item. Activation checks for the item. If it is present, the
 * terminal shows its active text, starts the opening sequence and switches to NonActive; otherwise
 * it shows the need-key text. The sequence raises the static gates-open delegate, turns on the
 * lights, starts the display animation, opens the gates after five seconds, and turns the lights
 * off five seconds later.
 */
using System.Collections;
using UnityEngine;

namespace SideQuest4
{
    public class BigGatesTerminal : Terminal
    {
        [Header("This tetminal")]
        public string[] m_NeedKey;

        public string m_ItemID;
        public Door m_Gates;
        public Light[] m_Lights;
        public Renderer[] m_Renderers;
        public Material m_OffLight;
        public Material m_OnLight;

        public delegate void BigGatesTerminalEventHandler();

        /// <summary>
        /// OpenGates invokes this directly, so at least one handler must be attached before the
        /// gates open.
        /// </summary>
        public static BigGatesTerminalEventHandler BigGatesOpenEvent;

        public override void Start()
        {
            base.Start();
            // m_Renderers is indexed with the same i, so it needs at least as many entries as
            // m_Lights.
            for (int i = 0; i < m_Lights.Length; i++)
            {
                m_Lights[i].enabled = false;
                m_Renderers[i].material = m_OffLight;
            }
        }

        //active is open this terminal
        protected override void ActivateActive()
        {
            base.ActivateActive();
            if (QuestSystem.GetInstance().CheckQuestItem(m_ItemID))
            {
                this.TextBubbles(m_Active);
                this.StartCoroutine(this.OpenGates());
                // In NonActive, further use shows only the non-active text, so the sequence does
                // not start again.
                this.State = TerminalState.NonActive;
            }
            else
            {
                TextBubbles(m_NeedKey);
            }
        }

        //when we open Gates
        public override void ActivateNonActive()
        {
            base.ActivateNonActive();
            TextBubbles(m_NonActive);
        }

        IEnumerator OpenGates()
        {
            //event for enabling recource on this level
            BigGatesOpenEvent();
            //enable lights
            for (int i = 0; i < m_Lights.Length; i++)
            {
                m_Lights[i].enabled = true;
                m_Renderers[i].material = m_OnLight;
            }
            //animate terminal's display
            this.GetComponent<Animator>().SetTrigger("Start");
            // Five seconds of display animation pass before the gates are switched.
            yield return YieldContainer.Get(5);
            //open gates
            m_Gates.State = TerminalState.Error;
            m_Gates.Perform(true);
            // The lights stay on five more seconds after the gates are performed.
            yield return YieldContainer.Get(5);
            //animate terminal's display
            this.GetComponent<Animator>().SetTrigger("Stop");
            //disable lights
            for (int i = 0; i < m_Lights.Length; i++)
            {
                m_Lights[i].enabled = false;
                m_Renderers[i].material = m_OffLight;
            }
        }
    }
}
