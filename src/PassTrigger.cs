/*
 * Forwards enter and exit of any collider to Cart.instance as boarding and leaving; the cart
 * decides what counts as a passenger.
 */
using UnityEngine;

class PassTrigger : MonoBehaviour
{

    public void OnTriggerEnter(Collider other)
    {
        Cart.instance.PassEnter(other.transform);
    }

    public void OnTriggerExit(Collider other)
    {
        Cart.instance.PassLeft(other.transform);
    }
}
