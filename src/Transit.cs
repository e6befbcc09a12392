/*
 * Controls the cart from a stop. CallCart sets where the cart will go next and, if it is free,
 * brings it to this stop, sending a command first in multiplayer. TransitDestination is a
 * serializable record of one destination's points and rotation.
 */
using System;
using UnityEngine;

class Transit : MonoBehaviour
{
	public GameObject cart;
	public Destinations destination;
	public Destinations moveDestination;

    public bool isOpen;

    public void SetDestination(Destinations destination)
    {
        this.destination = destination;
    }

	void OnMouseDown()
	{
		Open();
	}

	void Open()
	{
        // A click only toggles isOpen.
        isOpen = !isOpen;
    }

	public void CallCart()
	{
        // The next destination is set even when the cart is busy.
        Cart.instance.SetDestination(moveDestination);
        if (Cart.instance.currentStatus == CartStatus.Available)
        {
            if (MultiplayerManager.instance && WorldSync.sync)
            {
                WorldSync.sync.CallCmd_CartEndPoint(destination);
            }
            // Brings the cart in on its arrival leg to this stop.
            Cart.instance.MoveToEndPoint(destination);
            Cart.instance.currentStatus = CartStatus.NotAvailable;
        }
    }
}

/// <summary>
/// Each destination's start point is where the cart appears, its end point is where it stops, and
/// its leave point is where it heads on departure; rotation holds Euler angles.
/// </summary>
[Serializable]
public class TransitDestination
{
    public Destinations id;
    public bool isActive;
    public Vector3 startPoint;
    public Vector3 endPoint;
    public Vector3 leavePoint;
    public Vector3 rotation;
}
