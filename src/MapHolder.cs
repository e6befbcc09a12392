/*
 * Creates its map creator instance already in Awake, before the Start call that PrefabHolder uses.
 */
using UnityEngine;

public class MapHolder : PrefabHolder<WildMap.MapCreator>
{

	private void Awake()
	{
		CreateIfNecessary();
	}
}
