using UnityEngine;

public static class Vector3Extension
{
	/// <summary>
	/// A random point on the ground plane within radius of centre; the height stays centre's.
	/// </summary>
	public static Vector3 Random(this Vector3 centre, float radius)
	{
		Vector2 offset = UnityEngine.Random.insideUnitCircle * radius;
		return new Vector3(centre.x + offset.x, centre.y, centre.z + offset.y);
	}

	public static Vector3 WithY(this Vector3 v, float y)
	{
		v.y = y;
		return v;
	}
}
