/*
 * Kills the local player on touching this trigger while the cart is moving and they are not
 * aboard, by a self-inflicted hit of 9999; only the local player is checked, so each client
 * handles its own player.
 */
using UnityEngine;

class CartKiller : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		Player p = other.GetComponent<Player>();

		if (p && p == Player.local && Cart.instance.moving && !Cart.instance.HasPassenger(p))
		{
			p.GetHit(p, p.transform.position, 9999, true);
		}
	}
}
