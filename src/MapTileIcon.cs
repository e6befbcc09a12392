/*
 * Serializable pairing of a TileType with the Sprite shown for it.
 */
using System;
using UnityEngine;

[Serializable]
public struct MapTileIcon
{
	public TileType type;

	public Sprite icon;
}
