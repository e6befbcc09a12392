/*
 * Records the local, living Player standing in the trigger; TeleportTerminal reads this field.
 */
using UnityEngine;

namespace SideQuest11
{
    public class TeleportCollider : MonoBehaviour
    {
        public Player player;

        void OnTriggerEnter(Collider other)
        {
            Player p = other.GetComponent<Player>();

            if (p == null || p.isDead || !p.isLocal)
                return;

            player = p;
        }

        void OnTriggerExit(Collider other)
        {
            Player p = other.GetComponent<Player>();

            // Exits by a dead or non-local player are ignored, so player keeps its value.
            if (p == null || p.isDead || !p.isLocal)
                return;

            player = null;
            
        }
    }
}
