/*
 * Builds an off-center perspective matrix in the OpenGL convention that Unity uses, from frustum
 * bounds on the near plane.
 */
using UnityEngine;

public static class Matrix4x4Extension {
	
	
	public static Matrix4x4 GetPerspectiveProjection(float left, float right, float bottom, float top, float near, float far)
	{
		float x = 2.0f * near / (right - left);
		float y = 2.0f * near / (top - bottom);
		float z = (right + left) / (right - left);
		float w = (top + bottom) / (top - bottom);
		// k and l map view depth -near to -1 and -far to +1 after the divide, since row 3 puts -z
		// into w.
		float k = -(far + near) / (far - near);
		float l = -(2.0f * far * near) / (far - near);
		const float p = -1;
		Matrix4x4 result = new Matrix4x4
		{
			[0, 0] = x,
			[0, 1] = 0,
			[0, 2] = z,
			[0, 3] = 0,
			[1, 0] = 0,
			[1, 1] = y,
			[1, 2] = w,
			[1, 3] = 0,
			[2, 0] = 0,
			[2, 1] = 0,
			[2, 2] = k,
			[2, 3] = l,
			[3, 0] = 0,
			[3, 1] = 0,
			[3, 2] = p,
			[3, 3] = 0
		};
		return result;
	}
}
