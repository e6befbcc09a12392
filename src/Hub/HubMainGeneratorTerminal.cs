/*
 * Runs the hub's main reactor. In Error, a use performs the error step and shows the error bubble.
 * In NonActive or Active, it asks WorldSync for the shared reactor window, which opens only if the
 * callback gets true. The Active step powers the rest of the hub: quest event, navigation, room
 * and admin terminals to Active, TV and torchere to NonActive. It then moves itself to NonActive,
 * which lights the hub lights and starts the generator sound.
 */
using System.Collections;
using UnityEngine;

namespace Hub
{
    public class HubMainGeneratorTerminal : Terminal
    {
        [Header("this")]
        public HubLight[] lights;
        public HubRoomTerminal[] roomTerminals;
        public Terminal adminRoomTerminal;
        public GameObject reactorSound;
        public HubNavigationTerminal nvterm;
        public HubTV tv;
        public HubTorchere torchere;
        /// <summary>
        /// Set on the first NonActive step, so the lights and generator sound start only once even
        /// though every Active step ends by performing NonActive.
        /// </summary>
        private bool flag;
 
        public override void Start()
        {
            base.Start();
        }
 
        public override bool Use(Player sender)
        {
            if (CanBeUsedBy(sender))
            {
                m_Player = sender;
                switch (State)
                {
                    case TerminalState.Error:
                    {
                        Perform();
                        break;
                    }
                    case TerminalState.NonActive:
                    case TerminalState.Active:
                    {
                        WorldSync.UniqWindowAction("reactor", true, OpenWindow);
                        break;
                    }
                }
                // Returns true for any permitted user, even in Broken, where nothing happens.
                return true;
            }
            return false;
        }

        private void OpenWindow(bool state)
        {
            if (!state)
                return;
            
            GUICanvasSoul.Instance.InstReactorWindow(this);
        }
 
        protected override void ActivateActive()
        {
            base.ActivateActive();
            QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "S12StartGenerator");
            nvterm.State = TerminalState.Active;
            nvterm.Perform();
 
            foreach (var roomTerminal in roomTerminals)
            {
                roomTerminal.State = TerminalState.Active;
                roomTerminal.Perform();
            }
 
            adminRoomTerminal.State = TerminalState.Active;
            adminRoomTerminal.Perform();
 
            tv.State = TerminalState.NonActive;
            tv.Perform();
 
            torchere.State = TerminalState.NonActive;
            torchere.Perform();
 
            State = TerminalState.NonActive;
            Perform();
        }
 
        public override void ActivateNonActive()
        {
            if (flag)
            {
                return;
            }

            flag = !flag;
            base.ActivateNonActive();
            foreach (var l in lights)
            {
                l.State = TerminalState.Active;
                l.Perform();
            }
 
            StartCoroutine(GeneratorStart());
        }
 
        public override void ActivateError()
        {
            base.ActivateError();
            TextBubbles(m_Error);
        }
 
        /// <summary>
        /// Performing Broken does nothing on this terminal.
        /// </summary>
        public override void ActivateBroken()
        {
            
        }

        public IEnumerator GeneratorStart()
        {
            // Start-up clip first, then after 2 s the running loop on the reactor sound object.
            m_Sound.Play(reactorSound, "GeneratorOn", 10f);
            yield return YieldContainer.Get(2f);
            m_Sound.Loop(reactorSound, "GeneratorWork", 10f);
        }
    }
}
