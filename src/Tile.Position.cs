/*
 * Gives every Tile a public Vector3 position field.
 */
using UnityEngine;

public partial class Tile
{
	public Vector3 position;
}
