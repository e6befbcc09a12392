/*
 * Component that only stores a public tileName and a private GameObject list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilePrefabGenerator : MonoBehaviour
{
	public string tileName;

	private List<GameObject> tiles;
}
