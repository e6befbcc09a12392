/*
 * On Awake, registers each direct child with Pool, using this transform as its group, and pushes
 * the child's PoolObject.
 */
using UnityEngine;

public class PoolGroup : MonoBehaviour
{
	private void Awake()
	{
		foreach(Transform child in transform)
		{
			Pool.SetGroup(child.name, transform);
			Pool.Push(child.GetComponent<PoolObject>());
		}
	}
}
