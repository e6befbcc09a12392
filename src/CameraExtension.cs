using UnityEngine;

public static class CameraExtension
{
	public static Matrix4x4 GetPerspectiveProjection(this Camera camera)
	{
		return GetPerspectiveProjection(camera, 0f, 0f);
	}

	public static Matrix4x4 GetPerspectiveProjection(this Camera camera, float texelOffsetX, float texelOffsetY)
	{
		// A null camera yields identity rather than throwing.
		if(camera == null)
			return Matrix4x4.identity;

		float num = Mathf.Tan(0.008726646f * camera.fieldOfView);
		float num2 = num * camera.aspect;
		// Size of one pixel at unit distance, so texel offsets move the frustum by whole pixels.
		float num3 = num2 / (0.5f * camera.pixelWidth);
		float num4 = num / (0.5f * camera.pixelHeight);
		float num5 = num3 * texelOffsetX;
		float num6 = num4 * texelOffsetY;
		float far = camera.farClipPlane;
		float near = camera.nearClipPlane;
		// Frustum edges at the near plane; with zero offsets left equals -right and bottom equals
		// -top.
		float num7 = (num5 - num2) * near;
		float num8 = (num5 + num2) * near;
		float num9 = (num6 - num) * near;
		float num10 = (num6 + num) * near;
		return Matrix4x4Extension.GetPerspectiveProjection(num7, num8, num9, num10, near, far);
	}

	public static Vector4 GetPerspectiveProjectionCornerRay(this Camera camera)
	{
		return GetPerspectiveProjectionCornerRay(camera, 0f, 0f);
	}

	/// <summary>
	/// Returns x and y extents at unit distance in x and y, and the pixel offsets in the same units
	/// in z and w.
	/// </summary>
	public static Vector4 GetPerspectiveProjectionCornerRay(this Camera camera, float texelOffsetX, float texelOffsetY)
	{
		if(camera == null)
			return Vector4.zero;

		float num = Mathf.Tan(0.008726646f * camera.fieldOfView);
		float num2 = num * camera.aspect;
		float num3 = num2 / (0.5f * camera.pixelWidth);
		float num4 = num / (0.5f * camera.pixelHeight);
		float num5 = num3 * texelOffsetX;
		float num6 = num4 * texelOffsetY;
		
		return new Vector4(num2, num, num5, num6);
	}
}
