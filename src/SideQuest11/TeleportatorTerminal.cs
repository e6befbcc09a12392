/*
 * Hands out the teleporter item and starts the guard and door sequence. Activation adds one
 * MultiRevTeleporter for the local player; if the inventory can't take it, a pop-up reports it
 * full and nothing else runs. Otherwise the guards move, TeleportTrigger.Teleport is called after
 * 0.5 seconds, the doors open after 6, and the terminal turns off its renderer and collider.
 */
using UnityEngine;
using System.Collections;

namespace SideQuest11
{
    public class TeleportatorTerminal : Terminal
    {
        [Header("this")]
        public Animator guard1;
        public Animator guard2;
        public Animator guard3;
        public Animator guard4;

        public Animator door1;
        public Animator door2;

        public TeleportTrigger teleportTrigger;

        protected override void ActivateActive()
        {
            // A non-local or missing m_Player skips the item and goes straight to the sequence.
            if(m_Player != null && m_Player == Player.local)
            {
                int rest = m_Player.inventory.Add(new Item("MultiRevTeleporter", 1));
                if (rest > 0)
                {
                    GUICanvasSoul.Instance.InstPopUpWorld(this.transform.position, "Interface:Full".T());
                    return;
                }
            }
            base.ActivateActive();
            StartCoroutine(GuardsStart());
            State = TerminalState.NonActive;
            Perform();
        }
        public override void ActivateNonActive()
        {
            GetComponent<Renderer>().enabled = false;
            GetComponent<Collider>().enabled = false;
        }
        IEnumerator GuardsStart()
        {
            // All four guards play their Move animation at 1.25 speed.
            guard1.speed = 1.25f;
            guard2.speed = 1.25f;
            guard3.speed = 1.25f;
            guard4.speed = 1.25f;

            guard1.SetTrigger("Move");
            guard2.SetTrigger("Move");
            guard3.SetTrigger("Move");
            guard4.SetTrigger("Move");

            StartCoroutine(Teleport());

            yield return YieldContainer.Get(6);

            door1.SetTrigger("Open");
            door2.SetTrigger("Open");
        }

        IEnumerator Teleport()
        {
            yield return YieldContainer.Get(0.5f);

            teleportTrigger.Teleport();
        }
    }
}
