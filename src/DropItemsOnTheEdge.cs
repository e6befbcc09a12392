/*
 * A trigger volume that sets DropOnEdge on any HoleEdgeItemDropper while it is inside and clears
 * the flag when it leaves.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DropItemsOnTheEdge : MonoBehaviour
{
	public void OnTriggerEnter(Collider other)
	{
		HoleEdgeItemDropper holeEdgeItem = other.GetComponent<HoleEdgeItemDropper>();
		if (holeEdgeItem)
		{
			holeEdgeItem.DropOnEdge = true;
		}
	}

	public void OnTriggerExit(Collider other)
	{
		HoleEdgeItemDropper holeEdgeItem = other.GetComponent<HoleEdgeItemDropper>();
		if (holeEdgeItem)
		{
			holeEdgeItem.DropOnEdge = false;
		}
	}
}
