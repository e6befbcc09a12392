/*
 * A trigger volume that turns sampling off on any HoleEdgeItemDropper that enters it, and back on
 * when that dropper leaves.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DontDropItemsHere : MonoBehaviour
{
	public void OnTriggerEnter(Collider other)
	{
		HoleEdgeItemDropper holeEdgeItem = other.GetComponent<HoleEdgeItemDropper>();
		if (holeEdgeItem)
		{
			holeEdgeItem.SamplingEnabled = false;
		}
	}

	public void OnTriggerExit(Collider other)
	{
		HoleEdgeItemDropper holeEdgeItem = other.GetComponent<HoleEdgeItemDropper>();
		if (holeEdgeItem)
		{
			holeEdgeItem.SamplingEnabled = true;
		}
	}
}
