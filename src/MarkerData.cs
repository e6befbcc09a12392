using UnityEngine;

/// <summary>
/// One player's marker on the wild map: its owner, map position and the icon drawn for it.
/// </summary>
public struct MarkerData
{
	public uint ownerUid;
	public Vector2 position;
	public WildMap.InfoIcon mapIcon;
}
