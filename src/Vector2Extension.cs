/*
 * Signed angle between two 2D vectors, and rotation of a vector by an angle, both in radians.
 */
using UnityEngine;

public static class Vector2Extension {
	/// <summary>
	/// Gets the signed angle in radians (0 to PI, 0 to -PI)
	/// </summary>
	public static float SignedAngle(this Vector2 v1, Vector2 v2) {
		v1 = v1.normalized;
		v2 = v2.normalized;

		float dot = Vector2.Dot(v1, v2);
		if (dot > 1) dot = 1;
		if (dot < -1) dot = -1;
		var angle = Mathf.Acos(dot);


		// perp is v1 turned 90° counterclockwise, so a non-negative dot means v2 lies
		// counterclockwise; v1=(1,0), v2=(0,1) gives +π/2.
		var perp = new Vector2(-v1.y, v1.x);
		float dirDot = Vector2.Dot(perp, v2);

		if (dirDot >= 0) {
			return angle;
		} else {
			return -angle;
		}
	}

	public static Vector2 Rotate(this Vector2 v, float theta) {
		float cos = Mathf.Cos(theta);
		float sin = Mathf.Sin(theta);

		float newX = v.x * cos - v.y * sin;
		float newY = v.x * sin + v.y * cos;

		return new Vector2(newX, newY);
	}
}
