/*
 * A crate terminal that opens with an animation and a sound and drops one item of the configured
 * kind at itemSpawnPoint when activated.
 */
using UnityEngine;

namespace Special
{
    public class WoodBox : Terminal
    {
        [Header("This terminal")]
        public string item;

        public Transform itemSpawnPoint;

        private Animator animator;

        public override void Start()
        {
            base.Start();
            animator = GetComponent<Animator>();
        }

        protected override void ActivateActive()
        {
            animator.SetTrigger("Open");
            m_Sound.Play("DoorOpen", 10, true);
            // Only the client whose local player activated the box throws the item. The throw
            // offset is given relative to the box's position.
            if (m_Player == Player.local)
            {
                ItemModel.Throw(new Item(item, 1), itemSpawnPoint.position - transform.position, Vector3.zero, GetComponent<ObjectModel>());
            }
            m_Player = null;
            State = TerminalState.NonActive;
        }

        public override void ActivateNonActive()
        {
            // Replays only the open animation, with no sound and no item.
            animator.SetTrigger("Open");
        }
    }
}
